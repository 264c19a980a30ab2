// A small stand-in for the RVO2 library (Simulator/Agent), written for this project; it is not the original library.
// Only the members the game scripts use are provided.
using System;

namespace RVO
{
	public struct Vector2
	{
		public float x;
		public float y;

		public static readonly Vector2 Zero = new Vector2(0f, 0f);

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y; }
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y); }
		}

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator -(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x - b.x, a.y - b.y);
		}

		public static Vector2 operator *(Vector2 a, float s)
		{
			return new Vector2(a.x * s, a.y * s);
		}
	}

	public class Agent
	{
		public int id_;
		public Vector2 position;
		public Vector2 velocity;
		public Vector2 prefVelocity;
		public float maxSpeed;
		public float neighborDist;
		public float radius;
		public int mask;
		public bool active = true;
		public bool colliding;
	}
}
