// A small stand-in for NGUI, written for this project so the game builds and runs on plain .NET without Unity.
// Reads Resources/Localization, a CSV "KEY,English,Vietnamese" whose fields may be "quoted" with "" escapes.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	public static string language = "English";

	// Each row's fields by key, the header row included under "KEY".
	static Dictionary<string, List<string>> mRows;

	// The text for key in the current language, or the key itself when there is none.
	public static string Get(string key)
	{
		if (mRows == null)
		{
			mRows = new Dictionary<string, List<string>>();
			TextAsset asset = Resources.Load("Localization") as TextAsset;
			if (asset != null)
			{
				foreach (string line in asset.text.TrimStart('\uFEFF').Split('\n'))
				{
					List<string> fields = SplitLine(line.TrimEnd('\r'));
					if (fields[0].Length > 0)
					{
						mRows[fields[0]] = fields;
					}
				}
			}
		}
		List<string> header, row;
		if (key == null || !mRows.TryGetValue("KEY", out header) || !mRows.TryGetValue(key, out row))
		{
			return key;
		}
		int column = header.IndexOf(language);
		return column > 0 && column < row.Count && row[column].Length > 0 ? row[column] : key;
	}

	static List<string> SplitLine(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
			{
				field.Append('"');
				i++;
			}
			else if (c == '"')
			{
				quoted = !quoted;
			}
			else if (c == ',' && !quoted)
			{
				fields.Add(field.ToString());
				field.Length = 0;
			}
			else
			{
				field.Append(c);
			}
		}
		fields.Add(field.ToString());
		return fields;
	}
}
