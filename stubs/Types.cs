// Stand-in for the Unity engine's value types, components and immediate-mode GUI: only the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine {

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 down => new Vector3(0, -1, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	public float magnitude => MathF.Sqrt(Dot(this, this));
	/// <summary>
	/// A zero vector gives NaN components here; Unity returns the zero vector instead.
	/// </summary>
	public Vector3 normalized => this * (1 / magnitude);
	public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Quaternion {
	internal N.Quaternion q;
	public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };
	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
	public static Vector3 operator *(Quaternion r, Vector3 v) {
		N.Vector3 t = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), r.q);
		return new Vector3(t.X, t.Y, t.Z);
	}
	public static Quaternion Inverse(Quaternion r) => new Quaternion { q = N.Quaternion.Inverse(r.q) };
	public static Quaternion AngleAxis(float angle, Vector3 axis) =>
		new Quaternion { q = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(new N.Vector3(axis.x, axis.y, axis.z)), angle * MathF.PI / 180) };
	// The rotation that turns +z to forward, with +y toward up.
	internal static Quaternion LookRotation(Vector3 forward, Vector3 up) {
		Vector3 z = forward.normalized, x = Vector3.Cross(up, z).normalized, y = Vector3.Cross(z, x);
		return new Quaternion { q = N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.x, x.y, x.z, 0, y.x, y.y, y.z, 0, z.x, z.y, z.z, 0, 0, 0, 0, 1)) };
	}
}

public struct Color {
	public float r, g, b;
	/// <summary>
	/// No alpha here; Unity's Color has an a channel that this constructor sets to 1.
	/// </summary>
	public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
	public static Color white => new Color(1, 1, 1);
	public static void RGBToHSV(Color c, out float h, out float s, out float v) {
		float max = Math.Max(c.r, Math.Max(c.g, c.b)), d = max - Math.Min(c.r, Math.Min(c.g, c.b));
		v = max;
		s = max > 0 ? d / max : 0;
		h = d == 0 ? 0 : max == c.r ? ((c.g - c.b) / d + 6) % 6 / 6 : max == c.g ? ((c.b - c.r) / d + 2) / 6 : ((c.r - c.g) / d + 4) / 6;
	}
	public static Color HSVToRGB(float h, float s, float v) {
		float f(float n) { float k = (n + h * 6) % 6; return v - v * s * Math.Clamp(Math.Min(k, 4 - k), 0, 1); }
		return new Color(f(5), f(3), f(1));
	}
}

public static class Mathf {
	public const float PI = MathF.PI;
	public static float Floor(float f) => MathF.Floor(f);
	public static float Log(float f, float p) => MathF.Log(f, p);
	public static float Pow(float f, float p) => MathF.Pow(f, p);
	public static int Max(int a, int b) => Math.Max(a, b);
	public static int Min(int a, int b) => Math.Min(a, b);
	public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public struct Ray {
	public Vector3 origin, direction;
	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
}

public struct RaycastHit {
	public Vector3 point, normal;
	public float distance;
}

public class Camera : Component {
	public Color backgroundColor;
	public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera")).Select(o => o.GetComponent<Camera>()).FirstOrDefault();
}

public class Texture2D : Object { }

public class Material : Object {
	Dictionary<string, object> values = new Dictionary<string, object>();
	public void SetTexture(string name, Texture2D value) { values[name] = value; }
	public void SetColor(string name, Color value) { values[name] = value; }
	public Texture2D GetTexture(string name) => values.GetValueOrDefault(name) as Texture2D;
	public Color GetColor(string name) => (Color)values[name];
}

public class Renderer : Component {
	/// <summary>
	/// A plain field: reading it gives the shared material, where Unity's material getter gives the
	/// renderer its own copy.
	/// </summary>
	public Material material;
}

public class Mesh : Object {
	public Vector3[] vertices;
	public int[] triangles;
}

public class MeshFilter : Component {
	public Mesh mesh;
}

public class MeshCollider : Component {
	public Mesh sharedMesh;
	// The nearest triangle of the mesh, in world space, that the ray crosses within maxDistance.
	public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
		hit = new RaycastHit { distance = maxDistance };
		bool found = false;
		int[] t = sharedMesh.triangles;
		for (int i = 0; i + 2 < t.Length; i += 3) {
			Vector3 a = transform.TransformPoint(sharedMesh.vertices[t[i]]);
			Vector3 e1 = transform.TransformPoint(sharedMesh.vertices[t[i + 1]]) - a, e2 = transform.TransformPoint(sharedMesh.vertices[t[i + 2]]) - a;
			Vector3 p = Vector3.Cross(ray.direction, e2), s = ray.origin - a, q = Vector3.Cross(s, e1);
			float det = Vector3.Dot(e1, p);
			if (Math.Abs(det) < 1e-9f) continue;
			float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(ray.direction, q) / det, d = Vector3.Dot(e2, q) / det;
			if (u < 0 || w < 0 || u + w > 1 || d < 0 || d > hit.distance) continue;
			found = true;
			hit = new RaycastHit { point = ray.origin + ray.direction * d, normal = Vector3.Cross(e1, e2).normalized, distance = d };
		}
		return found;
	}
}

public enum FontStyle { Bold }

public class GUIStyleState {
	public Texture2D background;
	public Color textColor;
}

public class GUIStyle {
	public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
	public int fontSize;
	public FontStyle fontStyle;
	public float fixedHeight, fixedWidth;
}

public class GUISkin {
	public GUIStyle button = new GUIStyle(), horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle();
}

// Each control is recorded for the caller; a button is hit by a press inside its rect.
public static class GUI {
	public static GUISkin skin = new GUISkin();
	public static bool changed;
	/// <summary>
	/// True on the frame the mouse goes down inside the rect; Unity's Button fires on release.
	/// </summary>
	public static bool Button(Rect position, string text) => Engine.control(text, position) && Input.mouseDown;
	public static bool RepeatButton(Rect position, string text) => Engine.control(text, position) && Input.mouseHeld;
	public static float HorizontalSlider(Rect position, float value, float min, float max, GUIStyle slider, GUIStyle thumb) {
		// Every slider records the label slider and follows the mouse only inside its rect, with
		// the styles ignored; Unity keeps tracking a drag started on the thumb.
		if (!Engine.control("slider", position) || !Input.mouseHeld)
			return value;
		changed = true;
		return min + Math.Clamp((Input.mousePosition.x - position.x) / position.width, 0, 1) * (max - min);
	}
}
}

namespace UnityEngine.Rendering {
public class CommandBuffer {
	public List<Renderer> renderers = new List<Renderer>();
	public void Clear() { renderers.Clear(); }
	/// <summary>
	/// Records the renderer and drops the material; nothing is drawn.
	/// </summary>
	public void DrawRenderer(Renderer renderer, Material material) { renderers.Add(renderer); }
}
}
