// Stand-in for the Unity engine's value types, maths, camera, physics raycast, audio (a sound
// stand-in that plays nothing), Animator and Debug. Only the members that the scripts call.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(float f, Vector3 a) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 operator *(Vector3 a, float f) { return f * a; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }

		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color white { get { return new Color(1, 1, 1); } }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
	}

	/// <summary>UNITY_RANDOM_SEED, where set, makes the runs repeatable.</summary>
	public static class Random
	{
		private static System.Random m_random = new System.Random(int.TryParse(Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED"), out int seed) ? seed : Environment.TickCount);

		public static int Range(int min, int max) { return max <= min ? min : m_random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)m_random.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Vector3 point;
	}

	/// <summary>A screen point is a world point here; rays run along +z.</summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// Returns the point unchanged, whereas Unity maps screen pixels through the camera's
		/// projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(new Vector3(p.x, p.y, -1e6f), new Vector3(0, 0, 1)); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		/// <summary>The nearest (smallest z) enabled BoxCollider of an active object that the ray passes through.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
		{
			hit = new RaycastHit();
			foreach (GameObject go in Engine.activeObjects())
			{
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (box == null || !box.enabled) continue;
				Vector3 p = go.transform.position;
				Vector3 half = 0.5f * Vector3.Scale(box.size, go.transform.lossyScale);
				// Only the origin's x and y are tested against the box; the direction is ignored,
				// unlike Unity, which casts along it.
				if (Math.Abs(origin.x - p.x) > Math.Abs(half.x) || Math.Abs(origin.y - p.y) > Math.Abs(half.y)) continue;
				if (hit.transform != null && hit.point.z <= p.z) continue;
				hit.transform = go.transform;
				hit.point = new Vector3(origin.x, origin.y, p.z);
			}
			return hit.transform != null;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Plays nothing, whereas Unity creates a temporary object that plays the clip.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public class Animator : Behaviour
	{
		public string m_state = string.Empty;

		public void Play(string state) { m_state = state; }
	}
}
