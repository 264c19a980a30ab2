/*
 * Keeps one shared instance, created on first access through Instance. That instance owns three
 * models, made once in the private constructor and exposed through read-only properties. It also
 * caches shaders loaded from Resources, keyed by path.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameContext
{
	private static GameContext s_instance;

	private MasterDataModel m_masterDataModel;
	private GamePlayModel m_gamePlayModel;
	private ConfigurationModel m_configurationModel;
	private Dictionary<string, Shader> m_shaders = new Dictionary<string, Shader>();

	public static GameContext Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new GameContext();
			}
			return s_instance;
		}
	}

	private GameContext()
	{
		m_masterDataModel = new MasterDataModel();
		m_gamePlayModel = new GamePlayModel();
		m_configurationModel = new ConfigurationModel();
	}

	public MasterDataModel MasterDataModel
	{
		get { return m_masterDataModel; }
	}

	public GamePlayModel GamePlayModel
	{
		get { return m_gamePlayModel; }
	}

	public ConfigurationModel ConfigurationModel
	{
		get { return m_configurationModel; }
	}

	public Shader GetShader(string path)
	{
		Shader shader;
		if (!m_shaders.TryGetValue(path, out shader))
		{
			// A path that fails to load, or that loads something other than a Shader, is cached as
			// null too, so later calls return null without loading again.
			shader = Resources.Load(path) as Shader;
			m_shaders.Add(path, shader);
		}
		return shader;
	}
}
