// Stand-in for PMDLL, the native mesh library that MeshCreator calls: it builds a plain open pot and keeps its planting spots.
using System;
using UnityEngine;

public static class PMDLL {
	static float real = 1;
	static int variant;
	static Vector3[] targets = new Vector3[0];

	public static void setReal(float value) { real = value; }
	public static void setInt(int value) { variant = value; }

	// Rings of (radius, height) joined strip by strip: outer wall, rim, inner wall, and the soil closing at the centre.
	public static void createMesh(GameObject go, int type, int flags) {
		const int n = 24;
		float top = 0.5f + 0.05f * (type % 6) + 0.01f * variant, height = real * (0.6f + 0.02f * variant), inner = top * 0.85f, soil = height * 0.85f;
		float[][] rings = { new[] { top * 0.7f, 0 }, new[] { top, height }, new[] { inner, height }, new[] { inner, soil }, new[] { 0, soil } };
		Vector3[] v = new Vector3[rings.Length * n];
		int[] t = new int[(rings.Length - 1) * n * 6];
		for (int r = 0, k = 0; r < rings.Length; r++)
			for (int i = 0; i < n; i++) {
				v[r * n + i] = onring(rings[r][0], rings[r][1], i, n);
				if (r == 0) continue;
				int a0 = (r - 1) * n + i, a1 = (r - 1) * n + (i + 1) % n;
				foreach (int index in new[] { a0, a0 + n, a1, a1, a0 + n, a1 + n })
					t[k++] = index;
			}
		go.GetComponent<MeshFilter>().mesh = new Mesh { vertices = v, triangles = t };
		targets = new Vector3[2 + type % 6];
		for (int i = 0; i < targets.Length; i++)
			targets[i] = onring(inner / 2, soil, i, targets.Length);
	}

	static Vector3 onring(float radius, float y, int i, int n) =>
		new Vector3(radius * MathF.Cos(2 * MathF.PI * i / n), y, radius * MathF.Sin(2 * MathF.PI * i / n));

	public static int gettargetcnt() => targets.Length;
	public static void getTargets(Vector3[] into) { Array.Copy(targets, into, targets.Length); }
}
