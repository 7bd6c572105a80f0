// Stand-in for Unity (UnityEngine), which can't be had here: value types, maths, random numbers, logging, the
// screen, the keyboard and mouse, GUI and the attributes that the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
	}

	public struct Quaternion {
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	}

	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf {
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Log(float f) { return (float)Math.Log(f); }
	}

	public static class Random {
		private static System.Random generator = new System.Random();

		/// <summary>
		/// Setting a seed starts a fresh System.Random, so a given seed yields a different sequence
		/// here than in Unity.
		/// </summary>
		public static int seed { set { generator = new System.Random(value); } }

		/// A number in [0, 1).
		public static float value { get { return generator.Next(1 << 24) / (float)(1 << 24); } }
	}

	public static class Debug {
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public static class Screen {
		/// <summary>
		/// Always 1024 here, whereas Unity gives the current screen or window width in pixels.
		/// </summary>
		public static int width { get { return 1024; } }
	}

	public enum KeyCode { A, D, S, W }

	/// The keyboard and mouse: what the host or a test sets is what the scripts read.
	public static class Input {
		public static Vector3 mousePosition;
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(); //< Keys held down
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>(); //< Axis values by name

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		/// <summary>
		/// An axis name not in axes gives 0 here, whereas Unity throws an ArgumentException for an
		/// axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) {
			float value;
			axes.TryGetValue(axisName, out value);
			return value;
		}
	}

	/// There is no renderer: labels are drawn nowhere.
	public static class GUI {
		public static Color contentColor;
		public static void Label(Rect position, string text) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute {
		public TooltipAttribute(string tooltip) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponentAttribute : Attribute {
		public RequireComponentAttribute(Type requiredComponent) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenuAttribute : Attribute {
		public AddComponentMenuAttribute(string menuName) { }
	}
}
