// Stand-in for Unity's UnityEngine: the members that the part modules call.
using System;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public static class Mathf
	{
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
	}

	/// <summary>
	/// Unlike Unity, where deltaTime is read-only and changes each frame, this stub holds a
	/// settable fixed 1/60 s.
	/// </summary>
	public static class Time { public static float deltaTime = 1f / 60; }

	public class Transform
	{
		public Vector3 position, right = new Vector3(1, 0, 0), up = new Vector3(0, 1, 0), forward = new Vector3(0, 0, 1);

		public Vector3 InverseTransformDirection(Vector3 d) => new Vector3(Dot(d, right), Dot(d, up), Dot(d, forward));

		static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	}

	public class MonoBehaviour
	{
		public Transform transform = new Transform();

		public static void print(object message) => Console.WriteLine(message);

		public void SendMessage(string methodName) => GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
	}
}
