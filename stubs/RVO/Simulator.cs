// A small stand-in for the RVO2 library (Simulator/Agent), written for this project; it is not the original library.
// No ORCA: each agent moves at its preferred velocity (capped at maxSpeed); colliding agents of the same mask are pushed apart.
using System.Collections.Generic;

namespace RVO
{
	public class Simulator
	{
		public static readonly Simulator Instance = new Simulator();

		private readonly List<Agent> agents = new List<Agent>();
		// Per agent: all active agents within its neighborDist after the last doStep, nearest first (key = squared distance).
		private readonly List<List<KeyValuePair<float, Agent>>> neighbors = new List<List<KeyValuePair<float, Agent>>>();
		private float timeStep;
		private float defaultNeighborDist;
		private float defaultRadius;
		private float defaultMaxSpeed;
		private Vector2 defaultVelocity;

		public void Clear()
		{
			agents.Clear();
			neighbors.Clear();
		}

		// maxNeighbors, timeHorizon and timeHorizonObst are accepted for compatibility but not used.
		public void setAgentDefaults(float neighborDist, int maxNeighbors, float timeHorizon, float timeHorizonObst, float radius, float maxSpeed, Vector2 velocity)
		{
			defaultNeighborDist = neighborDist;
			defaultRadius = radius;
			defaultMaxSpeed = maxSpeed;
			defaultVelocity = velocity;
		}

		public int addAgent(UnityEngine.Vector3 position, int mask)
		{
			Agent agent = new Agent();
			agent.id_ = agents.Count;
			agent.position = new Vector2(position.x, position.z);
			agent.velocity = defaultVelocity;
			agent.maxSpeed = defaultMaxSpeed;
			agent.neighborDist = defaultNeighborDist;
			agent.radius = defaultRadius;
			agent.mask = mask;
			agents.Add(agent);
			neighbors.Add(new List<KeyValuePair<float, Agent>>());
			return agent.id_;
		}

		// Invalid ids get a throwaway agent, so setters do nothing and getters return zero.
		private Agent Get(int id)
		{
			return (id >= 0 && id < agents.Count) ? agents[id] : new Agent();
		}

		public void setAgentPrefVelocity(int id, UnityEngine.Vector3 v)
		{
			Get(id).prefVelocity = new Vector2(v.x, v.z);
		}

		public void setAgentPositionUnity3D(int id, UnityEngine.Vector3 pos)
		{
			Get(id).position = new Vector2(pos.x, pos.z);
		}

		public UnityEngine.Vector3 getAgentPositionUnity3D(int id)
		{
			Vector2 p = Get(id).position;
			return new UnityEngine.Vector3(p.x, 0f, p.y);
		}

		public UnityEngine.Vector3 getAgentVelocityUnity3D(int id)
		{
			Vector2 v = Get(id).velocity;
			return new UnityEngine.Vector3(v.x, 0f, v.y);
		}

		public void setAgentActive(int id, bool active)
		{
			Get(id).active = active;
		}

		public void setAgentColliding(int id, bool colliding)
		{
			Get(id).colliding = colliding;
		}

		public void setTimeStep(float dt)
		{
			timeStep = dt;
		}

		// Same-mask active agents within neighborDist, nearest first; key = squared distance.
		public IList<KeyValuePair<float, Agent>> getAgentNeighbors(int id)
		{
			Agent agent = Get(id);
			if (id < 0 || id >= agents.Count || !agent.active)
			{
				return new List<KeyValuePair<float, Agent>>();
			}
			return neighbors[id].FindAll(p => p.Value.active && p.Value.mask == agent.mask);
		}

		// Active agents with a different mask within neighborDist, nearest first.
		public IList<Agent> getAgentEnemyNeighbors(int id)
		{
			Agent agent = Get(id);
			if (id < 0 || id >= agents.Count || !agent.active)
			{
				return new List<Agent>();
			}
			return neighbors[id].FindAll(p => p.Value.active && p.Value.mask != agent.mask).ConvertAll(p => p.Value);
		}

		public void doStep()
		{
			foreach (Agent agent in agents)
			{
				if (!agent.active)
				{
					continue;
				}
				Vector2 v = agent.prefVelocity;
				float speed = v.magnitude;
				if (speed > agent.maxSpeed && speed > 0f)
				{
					v = v * (agent.maxSpeed / speed);
				}
				agent.velocity = v;
				agent.position = agent.position + v * timeStep;
			}

			// Push apart overlapping colliding agents of the same mask.
			for (int i = 0; i < agents.Count; i++)
			{
				Agent a = agents[i];
				for (int j = i + 1; j < agents.Count; j++)
				{
					Agent b = agents[j];
					if (!a.active || !b.active || !a.colliding || !b.colliding || a.mask != b.mask)
					{
						continue;
					}
					Vector2 d = b.position - a.position;
					float dist = d.magnitude;
					float overlap = a.radius + b.radius - dist;
					if (overlap > 0f && dist > 0f)
					{
						Vector2 push = d * (overlap * 0.5f / dist);
						a.position = a.position - push;
						b.position = b.position + push;
					}
				}
			}

			for (int i = 0; i < agents.Count; i++)
			{
				RefreshNeighbors(i);
			}
		}

		private void RefreshNeighbors(int id)
		{
			Agent agent = agents[id];
			List<KeyValuePair<float, Agent>> list = neighbors[id];
			list.Clear();
			float rangeSq = agent.neighborDist * agent.neighborDist;
			foreach (Agent other in agents)
			{
				float distSq = (other.position - agent.position).sqrMagnitude;
				if (other != agent && other.active && distSq < rangeSq)
				{
					list.Add(new KeyValuePair<float, Agent>(distSq, other));
				}
			}
			list.Sort((p, q) => p.Key.CompareTo(q.Key));
		}
	}
}
