// Stand-in for Unity's input, physics queries and components (see Engine.cs). The renderer is not rebuilt: nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum KeyCode { Escape, R, T }

// Set by the host before each frame.
public static class Input {
	public static Vector3 mousePosition;
	public static bool[] Buttons = new bool[3];
	public static List<KeyCode> Keys = new List<KeyCode>();
	static bool[] Held = new bool[3];

	public static bool GetMouseButton(int Button) { return Buttons[Button]; }
	public static bool GetMouseButtonDown(int Button) { return Buttons[Button] && !Held[Button]; }
	public static bool GetKeyDown(KeyCode Key) { return Keys.Contains(Key); }

	internal static void EndFrame() {
		Buttons.CopyTo(Held, 0);
		Keys.Clear();
	}
}

public static class Screen {
	public static int width, height;
}

public static class Time {
	public static float deltaTime, timeSinceLevelLoad;
}

public static class Application {
	public static void Quit() { Engine.Quit = true; }
}

public static class Debug {
	public static void LogError(object Message) { System.Console.Error.WriteLine(Message); }
}

public static class LayerMask {
	public static int NameToLayer(string Name) { return System.Array.IndexOf(Engine.LayerNames, Name); }
}

public struct RaycastHit {
	public Collider collider;
	public float distance;
}

public static class Physics {
	// The nearest hit of the ray on each live MeshCollider's mesh.
	public static RaycastHit[] RaycastAll(Vector3 Origin, Vector3 Direction, float MaxDistance) {
		List<RaycastHit> Hits = new List<RaycastHit>();
		Direction = Direction.normalized;
		foreach(MeshCollider C in Engine.Live<MeshCollider>()) {
			MeshFilter MF = C.GetComponent<MeshFilter>();
			if(!MF || !MF.sharedMesh) continue;
			Vector3[] V = MF.sharedMesh.vertices;
			int[] Tris = MF.sharedMesh.triangles;
			RaycastHit Hit = new RaycastHit { collider = C, distance = float.MaxValue };
			for(int i = 0; i < Tris.Length; i += 3) {
				Vector3 A = C.transform.TransformPoint(V[Tris[i]]);
				Vector3 E1 = C.transform.TransformPoint(V[Tris[i + 1]]) - A;
				Vector3 E2 = C.transform.TransformPoint(V[Tris[i + 2]]) - A;
				Vector3 P = Vector3.Cross(Direction, E2);
				float Det = Vector3.Dot(E1, P);
				if(Mathf.Abs(Det) < 1e-8f) continue;
				Vector3 S = Origin - A;
				Vector3 Q = Vector3.Cross(S, E1);
				float U = Vector3.Dot(S, P) / Det;
				float W = Vector3.Dot(Direction, Q) / Det;
				float Distance = Vector3.Dot(E2, Q) / Det;
				if(U >= 0 && W >= 0 && U + W <= 1 && Distance >= 0 && Distance <= MaxDistance) Hit.distance = Mathf.Min(Hit.distance, Distance);
			}
			if(Hit.distance <= MaxDistance) Hits.Add(Hit);
		}
		return Hits.ToArray();
	}
}

public static class Physics2D {
	public static Collider2D OverlapPoint(Vector2 Point) {
		return Engine.Live<BoxCollider2D>().FirstOrDefault(C => {
			Vector3 P = C.transform.InverseTransformPoint(new Vector3(Point.x, Point.y, C.transform.position.z));
			return Mathf.Abs(P.x - C.offset.x) <= C.size.x / 2 && Mathf.Abs(P.y - C.offset.y) <= C.size.y / 2;
		});
	}
}

public class Collider : Component {
}

public class MeshCollider : Collider {
}

public class Collider2D : Component {
}

public class BoxCollider2D : Collider2D {
	public Vector2 size, offset;
}

// Orthographic; it renders nothing.
public class Camera : Component {
	public float orthographicSize = 5;
	public int cullingMask = -1;
	public RenderTexture targetTexture;

	/// <summary>
	/// Every camera is treated as orthographic and its rotation is ignored, unlike Unity.
	/// </summary>
	public Vector3 ScreenToWorldPoint(Vector3 Point) {
		float Unit = 2 * orthographicSize / Screen.height;
		return transform.position + new Vector3((Point.x - Screen.width / 2f) * Unit, (Point.y - Screen.height / 2f) * Unit, Point.z);
	}

	public void SetReplacementShader(Shader Replacement, string Tag) {}
	public void ResetReplacementShader() {}
	/// <summary>
	/// Nothing is rendered, unlike in Unity: the pixels of the target texture stay as they are, so
	/// whatever a caller wrote into them is what gets read back.
	/// </summary>
	public void Render() {}
}

public class Texture : Object {
	public int width, height;
	public Color32[] Pixels;

	internal Texture(int Width, int Height) {
		width = Width;
		height = Height;
		Pixels = new Color32[Width * Height];
	}
}

public enum RenderTextureFormat { ARGB32 }
public enum RenderTextureReadWrite { Linear }
public enum TextureFormat { RGBAHalf }

public class RenderTexture : Texture {
	public static RenderTexture active;

	public RenderTexture(int Width, int Height, int Depth, RenderTextureFormat Format, RenderTextureReadWrite ReadWrite) : base(Width, Height) {}

	public void Release() {}
}

public class Texture2D : Texture {
	public Texture2D(int Width, int Height, TextureFormat Format, bool MipChain, bool Linear) : base(Width, Height) {}

	public void ReadPixels(Rect Source, int X, int Y) {
		for(int Row = 0; Row < Source.height; Row++) {
			System.Array.Copy(RenderTexture.active.Pixels, ((int)Source.y + Row) * RenderTexture.active.width + (int)Source.x, Pixels, (Y + Row) * width + X, (int)Source.width);
		}
	}

	public Color32[] GetPixels32() {
		return (Color32[])Pixels.Clone();
	}
}

public class Shader : Object {
}

public class Material {
	public Color color = Color.white;
	public Texture mainTexture;
}

public class Mesh : Object {
	public Vector3[] vertices;
	public int[] triangles;
}

public class MeshFilter : Component {
	public Mesh sharedMesh;
}

public class MeshRenderer : Component {
	public Material material = new Material();
}

public class SpriteRenderer : Component {
	public Color color = Color.white;
	public Vector2 size;
}

public class TextMesh : Component {
	public string text = string.Empty;
}
