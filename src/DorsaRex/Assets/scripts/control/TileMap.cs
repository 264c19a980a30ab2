/*
 * Describes the playable map. MapNode is a grid cell, keyed by a packed hash of its rounded x and
 * z, with links to its eight neighbours. TileMap takes its box bounds from the ground object's
 * renderers and then hides that object. CollectTriggers gathers the waypoints, houses and
 * universities that the random pickers draw from, so it must run before them. The bounds drive
 * random positions, out-of-bounds tests and a spring that pulls positions back inside, and the
 * optional terrain supplies ground height.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapNode
{
	public const int NORTH = 0;
	public const int NORTH_EAST = 1;
	public const int EAST = 2;
	public const int SOUTH_EAST = 3;
	public const int SOUTH = 4;
	public const int SOUTH_WEST = 5;
	public const int WEST = 6;
	public const int NORTH_WEST = 7;
	
	public uint				PositionHash;
	public Vector3			Position;		
	public MapNodeType		Type;
	public MapNode[]		Neighbors = new MapNode[8];
	
	#region CONSTRUCTOR
	public MapNode( Vector3 position, MapNodeType type ) 
	{
		Position = position;
		Type = type;
		PositionHash = GetPositionHash(Position);
	}
	#endregion
	
	/// <summary>
	/// Indexed by the direction constants above, with NORTH as -z and EAST as +x. Each step is one
	/// unit, so a diagonal moves one unit on both axes.
	/// </summary>
	public static Vector3[] DirectionVectors = new Vector3[]
	{
		new Vector3( 0, 0, -1f), 
		new Vector3( 1f, 0, -1f),
		new Vector3( 1f, 0, 0),
		new Vector3( 1f, 0,  1f),
		new Vector3( 0, 0,  1f),
		new Vector3( -1f, 0, 1f),
		new Vector3( -1f, 0, 0),
		new Vector3( -1f, 0, -1f)
	};
	
	public static uint GetPositionHash ( Vector3 pos )
	{
		// Rounds x and z to integers, offsets each by 32767, and packs x into the high 16 bits and
		// z into the low 16; y is ignored. Keys stay distinct for rounded values from -32767 to
		// 32768. Example: (1.4, 0, -2.6) rounds to 1 and -3, giving 32768 << 16 | 32764 =
		// 2147516412.
		return (uint)(((Mathf.RoundToInt(pos.x) + 32767) << 16) | (Mathf.RoundToInt(pos.z) + 32767));
	}
	
	public bool		IsPassable
	{
		get { return (Type != MapNodeType.OBSTACLE); }
	}
}

public class TileMap 
{
	// Map boundaries
	Bounds 						m_bounds;
	Waypoint[] m_waypoints;
	House[] 					m_houses;
	University[] 				m_universities;


	Terrain 					m_terrainObject;

	// List of nodes from Ground Object
	Dictionary<uint, MapNode>	m_nodes = new Dictionary<uint, MapNode>();
	List<MapNode> 				m_nodesList = new List<MapNode>();

	#region CONSTRUCTOR
	public TileMap( Vector3 startingPosition, GameObject groundObject, Terrain terrainObject )
	{
		Construct ( startingPosition, groundObject, terrainObject );
	}
	#endregion
	
	void Construct ( Vector3 startingPosition, GameObject groundObject, Terrain terrainObject )
	{
		m_terrainObject = terrainObject;
		
		m_nodes.Clear();
		m_nodesList.Clear();
		
		Renderer[] renderers = groundObject.GetComponentsInChildren<Renderer>();
		// With no renderers, the bounds stay a zero-size box at the origin; otherwise they start
		// from the first renderer and grow to cover all of them.
		m_bounds = renderers.Length > 0 ? renderers[0].bounds : new Bounds();
		
		foreach (Renderer renderer in renderers)
		{
			m_bounds.Encapsulate( renderer.bounds );
		}
		
		// The ground object is hidden only after its extent has been measured.
		groundObject.SetActive(false);
	}
	
	void FindNeighbors ( MapNode node, int direction )
	{
		// A neighbour is whichever node is stored at the hash one direction step away; when none
		// exists, the slot is set to null.
		uint hash = MapNode.GetPositionHash( node.Position + MapNode.DirectionVectors[direction]);
		
		MapNode neighbor = null;
		
		m_nodes.TryGetValue(hash, out neighbor);
		
		node.Neighbors[direction] = neighbor;
	}
	
	public void CollectTriggers ()
	{
		CollectWaypoints();
	}
	
	void CollectWaypoints ()
	{
		m_waypoints = GameObject.FindObjectsOfType<Waypoint>();
		m_houses = GameObject.FindObjectsOfType<House>();
		m_universities = GameObject.FindObjectsOfType<University>();
	}
	
	/// <summary>
	/// Each random picker assumes CollectTriggers has run and found at least one object of that
	/// kind.
	/// </summary>
	public Waypoint GetRandomWaypoint ()
	{
		return m_waypoints[UnityEngine.Random.Range(0, m_waypoints.Length)];
	}
	
	public Waypoint GetRandomHouse ()
	{
		return m_houses[UnityEngine.Random.Range(0, m_houses.Length)];
	}
	
	public Waypoint GetRandomUniversity ()
	{
		return m_universities[UnityEngine.Random.Range(0, m_universities.Length)];
	}
	
	public Waypoint[]	Waypoints
	{
		get { return m_waypoints; }
		set { m_waypoints = value; }
	}

	public Vector3 GetRandomPosition()
	{
		Vector3 vBoundExt = m_bounds.extents;
		// A uniform point anywhere in the box around the bounds centre, including its height
		// range.
		Vector3 vBoundOff = new Vector3(
            UnityEngine.Random.Range(-vBoundExt.x, vBoundExt.x),
            UnityEngine.Random.Range(-vBoundExt.y, vBoundExt.y),
            UnityEngine.Random.Range(-vBoundExt.z, vBoundExt.z) );
		return m_bounds.center + vBoundOff;
	}
	
	public bool IsOutBounds(Vector3 pos)
	{
		// Only x and z are tested; height never counts as out of bounds.
		return (pos.x < m_bounds.min.x || pos.x > m_bounds.max.x || pos.z < m_bounds.min.z || pos.z > m_bounds.max.z);
	}

	public Vector3	MinBound
	{
		get { return this.m_bounds.min; }
	}
	
	public Vector3	MaxBound
	{
		get { return this.m_bounds.max; }
	}
	
	public Vector3 ConstraintInBounds(Vector3 pos)
	{
		pos.x = SpringConstraint(pos.x, m_bounds.min.x, m_bounds.max.x, 16.0f);
		pos.z = SpringConstraint(pos.z, m_bounds.min.z, m_bounds.max.z, 16.0f);
		return pos;
	}
	
	/// <summary>
	/// Values inside min..max are returned unchanged. Outside, the value moves toward the nearest
	/// edge by the overshoot times Utils.TimeLinearScale(strength), so it eases back over several
	/// calls. For example, x = -2 with min 0 and a scale of 0.25 becomes -1.5.
	/// </summary>
	private float SpringConstraint(float value, float min, float max, float strength)
	{
		if (value < min)
			value += (min - value) * Utils.TimeLinearScale(strength);
		else
			if (value > max)
				value += (max - value) * Utils.TimeLinearScale(strength);
		
		return value;
	}
	
	#region TERRAIN
	
	public float SampleTerrainHeight ( Vector3 position )
	{
		if (m_terrainObject != null)
		{
			// SampleHeight is measured from the terrain's own base, so the terrain's local y is
			// added; without a terrain, the height is 0.
			return m_terrainObject.SampleHeight( position ) + m_terrainObject.transform.localPosition.y;
		}
		
		return 0.0f;
	}
	
	public Terrain	TerrainObject
	{
		get { return m_terrainObject; }
		set { m_terrainObject = value; }
	}
	#endregion
}
