// Stand-in for Unity (UnityEngine), which can't be had here: the camera, meshes, materials and textures. There is
// no renderer: these hold what the scripts set, and a Texture2D samples its pixels as Unity does.
using System;

namespace UnityEngine {
	public enum FilterMode { Point, Bilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { ARGB32 }

	public sealed class Camera : Behaviour {
		public float orthographicSize = 5f;
	}

	public sealed class Mesh {
		public Vector3[] vertices;
		public int[] triangles;
		public Vector2[] uv;

		public void Optimize() { } //< Only reorders the data for a GPU
	}

	public sealed class MeshFilter : Component {
		public Mesh mesh;
	}

	public sealed class MeshRenderer : Component {
		private Material own;

		/// Each renderer has a material of its own.
		public Material material { get { return own ?? (own = new Material()); } }
	}

	public sealed class Material {
		public Texture mainTexture;
		public Color color = Color.white;
	}

	public class Texture : Object {
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}

	public sealed class Texture2D : Texture {
		private readonly int width;
		private readonly int height;
		private readonly Color[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }

		/// Coordinates off the texture are clamped or repeated by wrapMode.
		public Color GetPixel(int x, int y) { return pixels[Wrap(y, height) * width + Wrap(x, width)]; }

		public void Apply() { } //< Only uploads the pixels to a GPU

		/// Samples between the four pixel centres nearest to (u, v), in [0, 1] across the texture.
		public Color GetPixelBilinear(float u, float v) {
			float x = u * width - 0.5f;
			float y = v * height - 0.5f;
			int x0 = (int)Math.Floor(x);
			int y0 = (int)Math.Floor(y);
			Color below = Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), x - x0);
			Color above = Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), x - x0);
			return Lerp(below, above, y - y0);
		}

		private int Wrap(int i, int size) {
			if (wrapMode == TextureWrapMode.Clamp) return Math.Clamp(i, 0, size - 1);
			return (i % size + size) % size;
		}

		private static Color Lerp(Color from, Color to, float t) {
			return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}
}
