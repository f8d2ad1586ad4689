// Stand-in for Unity's math types (see Engine.cs): Unity's conventions, only the members that are called.
using System;

namespace UnityEngine;

public struct Vector2 {
	public float x, y;

	public Vector2(float X, float Y) {
		x = X;
		y = Y;
	}
}

/// <summary>
/// Unlike Unity's, this Vector3 has no implicit conversion to or from Vector2.
/// </summary>
public struct Vector3 {
	public float x, y, z;

	public Vector3(float X, float Y, float Z) {
		x = X;
		y = Y;
		z = Z;
	}

	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 right { get { return new Vector3(1, 0, 0); } }
	public static Vector3 up { get { return new Vector3(0, 1, 0); } }
	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

	public float magnitude {
		get { return MathF.Sqrt(Dot(this, this)); }
	}

	public Vector3 normalized {
		get { return magnitude > 1e-5f ? this * (1 / magnitude) : zero; }
	}

	public static float Dot(Vector3 A, Vector3 B) {
		return A.x * B.x + A.y * B.y + A.z * B.z;
	}

	public static Vector3 Cross(Vector3 A, Vector3 B) {
		return new Vector3(A.y * B.z - A.z * B.y, A.z * B.x - A.x * B.z, A.x * B.y - A.y * B.x);
	}

	public static Vector3 operator +(Vector3 A, Vector3 B) { return new Vector3(A.x + B.x, A.y + B.y, A.z + B.z); }
	public static Vector3 operator -(Vector3 A, Vector3 B) { return new Vector3(A.x - B.x, A.y - B.y, A.z - B.z); }
	public static Vector3 operator -(Vector3 A) { return new Vector3(-A.x, -A.y, -A.z); }
	public static Vector3 operator *(Vector3 A, float F) { return new Vector3(A.x * F, A.y * F, A.z * F); }
	public static Vector3 operator *(float F, Vector3 A) { return A * F; }
	public static bool operator ==(Vector3 A, Vector3 B) { return (A - B).magnitude < 1e-5f; }
	public static bool operator !=(Vector3 A, Vector3 B) { return !(A == B); }
}

public struct Quaternion {
	public float x, y, z, w;

	public Quaternion(float X, float Y, float Z, float W) {
		x = X;
		y = Y;
		z = Z;
		w = W;
	}

	public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

	internal static Quaternion AngleAxis(float Angle, Vector3 Axis) {
		float Half = Angle * MathF.PI / 360;
		Vector3 V = Axis.normalized * MathF.Sin(Half);
		return new Quaternion(V.x, V.y, V.z, MathF.Cos(Half));
	}

	// Turns about Z, then X, then Y, as Unity's does.
	public static Quaternion Euler(float X, float Y, float Z) {
		return AngleAxis(Y, Vector3.up) * AngleAxis(X, Vector3.right) * AngleAxis(Z, Vector3.forward);
	}

	public static Quaternion FromToRotation(Vector3 From, Vector3 To) {
		Vector3 Axis = Vector3.Cross(From, To);
		float Angle = MathF.Atan2(Axis.magnitude, Vector3.Dot(From, To)) * 180 / MathF.PI;
		if(Axis.magnitude < 1e-5f) Axis = Vector3.Cross(From, Math.Abs(From.x) > 0.9f ? Vector3.up : Vector3.right);
		return AngleAxis(Angle, Axis);
	}

	internal Quaternion Inverse() {
		return new Quaternion(-x, -y, -z, w);
	}

	public static Quaternion operator *(Quaternion A, Quaternion B) {
		return new Quaternion(A.w * B.x + A.x * B.w + A.y * B.z - A.z * B.y, A.w * B.y - A.x * B.z + A.y * B.w + A.z * B.x, A.w * B.z + A.x * B.y - A.y * B.x + A.z * B.w, A.w * B.w - A.x * B.x - A.y * B.y - A.z * B.z);
	}

	public static Vector3 operator *(Quaternion Q, Vector3 V) {
		Vector3 U = new Vector3(Q.x, Q.y, Q.z);
		Vector3 T = 2 * Vector3.Cross(U, V);
		return V + Q.w * T + Vector3.Cross(U, T);
	}
}

public struct Color {
	public float r, g, b, a;

	public Color(float R, float G, float B, float A = 1) {
		r = R;
		g = G;
		b = B;
		a = A;
	}

	public static Color white { get { return new Color(1, 1, 1); } }
	public static Color red { get { return new Color(1, 0, 0); } }

	public static Color Lerp(Color A, Color B, float T) {
		T = Math.Clamp(T, 0, 1);
		return new Color(A.r + (B.r - A.r) * T, A.g + (B.g - A.g) * T, A.b + (B.b - A.b) * T, A.a + (B.a - A.a) * T);
	}
}

public struct Color32 {
	public byte r, g, b, a;

	public Color32(byte R, byte G, byte B, byte A) {
		r = R;
		g = G;
		b = B;
		a = A;
	}
}

public struct Rect {
	public float x, y, width, height;

	public Rect(float X, float Y, float Width, float Height) {
		x = X;
		y = Y;
		width = Width;
		height = Height;
	}
}

public static class Mathf {
	public static float Floor(float F) { return MathF.Floor(F); }
	public static float Round(float F) { return MathF.Round(F); }
	public static int RoundToInt(float F) { return (int)MathF.Round(F); }
	public static float Abs(float F) { return Math.Abs(F); }
	public static float Sin(float F) { return MathF.Sin(F); }
	public static float Min(float A, float B) { return Math.Min(A, B); }
	public static float Max(float A, float B) { return Math.Max(A, B); }
}

public static class Random {
	static System.Random Source = new System.Random();

	public static int Range(int Min, int Max) {
		return Source.Next(Min, Max);
	}
}
