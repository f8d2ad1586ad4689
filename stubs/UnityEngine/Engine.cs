// Stand-in for the Unity engine, which can't be had here: not Unity rebuilt, only the members that the game's
// scripts and the example call. It runs the scripts' life cycle, transforms, input and physics queries; it draws nothing.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

// The host's side: it names the scenes and layers, builds a scene when one is loaded and steps the frames.
public static class Engine {
	public static string[] SceneNames = new string[0];
	public static string[] LayerNames = new string[32];
	public static System.Action<int> BuildScene;
	public static bool Quit;

	internal static int Scene;
	internal static List<GameObject> Objects = new List<GameObject>();
	static HashSet<MonoBehaviour> Started = new HashSet<MonoBehaviour>();

	public static void Step(float DeltaTime) {
		Time.deltaTime = DeltaTime;
		Time.timeSinceLevelLoad += DeltaTime;
		List<MonoBehaviour> Fresh;
		while((Fresh = Live<MonoBehaviour>().Where(B => !Started.Contains(B)).ToList()).Count > 0) {
			foreach(MonoBehaviour B in Fresh) {
				if(B && B.gameObject.activeInHierarchy && Started.Add(B)) Call(B, "Start");
			}
		}
		foreach(MonoBehaviour B in Live<MonoBehaviour>().Where(Started.Contains).ToList()) {
			if(B && B.gameObject.activeInHierarchy) Call(B, "Update");
		}
		Input.EndFrame();
	}

	/// <summary>
	/// The load happens inside the call: every object is destroyed and the host builds the new
	/// scene at once, whereas Unity's LoadScene completes in the next frame.
	/// </summary>
	internal static void Load(int Index) {
		foreach(GameObject O in Objects.ToArray()) {
			if(O) Object.Destroy(O);
		}
		Started.Clear();
		Scene = Index;
		Time.timeSinceLevelLoad = 0;
		BuildScene(Index);
	}

	internal static IEnumerable<T> Live<T>() {
		return Objects.Where(O => O.activeInHierarchy).SelectMany(O => O.Components.OfType<T>());
	}

	internal static void Call(Component C, string Name) {
		C.GetType().GetMethod(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(C, BindingFlags.DoNotWrapExceptions, null, null, null);
	}
}

public class Object {
	public string name;
	internal bool Destroyed;

	public static implicit operator bool(Object O) {
		return O != null && !O.Destroyed;
	}

	public static T Instantiate<T>(T Original) where T : Object {
		GameObject Source = Original as GameObject ?? (Original as Component).gameObject;
		GameObject Copy = new GameObject(Source.name);
		Copy.layer = Source.layer;
		Copy.SetActive(Source.Active);
		Copy.transform.position = Source.transform.position;
		Copy.transform.rotation = Source.transform.rotation;
		// Only the object's own components are copied, each as a shallow memberwise clone, and no
		// children are copied; Unity's Instantiate copies the whole hierarchy.
		foreach(Component C in Source.Components.Skip(1)) {
			Copy.Add((Component)C.MemberwiseClone());
		}
		return (T)(Original == Source ? Copy : (Object)Copy.Components[Source.Components.IndexOf(Original as Component)]);
	}

	/// <summary>
	/// Destruction is immediate and takes only a GameObject, so a Component passed in fails the
	/// cast; Unity also destroys components and does so at the end of the frame.
	/// </summary>
	public static void Destroy(Object O) {
		GameObject G = (GameObject)O;
		foreach(Transform Child in G.transform.Children.ToArray()) {
			Destroy(Child.gameObject);
		}
		G.transform.SetParent(null);
		G.Destroyed = true;
		foreach(Component C in G.Components) {
			C.Destroyed = true;
		}
		Engine.Objects.Remove(G);
	}

	public static T FindObjectOfType<T>() where T : Object {
		return Engine.Live<T>().FirstOrDefault();
	}
}

public class GameObject : Object {
	public int layer;
	internal bool Active = true;
	internal List<Component> Components = new List<Component>();

	public Transform transform { get; private set; }

	public GameObject(string Name) {
		name = Name;
		Engine.Objects.Add(this);
		transform = AddComponent<Transform>();
	}

	public bool activeInHierarchy {
		get { return Active && (!transform.Parent || transform.Parent.gameObject.activeInHierarchy); }
	}

	public void SetActive(bool Value) {
		Active = Value;
	}

	public T AddComponent<T>() where T : Component, new() {
		return (T)Add(new T());
	}

	internal Component Add(Component C) {
		C.gameObject = this;
		Components.Add(C);
		Engine.Call(C, "Awake");
		return C;
	}

	public T GetComponent<T>() {
		return Components.OfType<T>().FirstOrDefault();
	}
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }

	public Transform transform {
		get { return gameObject.transform; }
	}

	public T GetComponent<T>() {
		return gameObject.GetComponent<T>();
	}
}

public class MonoBehaviour : Component {
}

public class Transform : Component {
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	internal Transform Parent;
	internal List<Transform> Children = new List<Transform>();

	public Vector3 position {
		get { return Parent ? Parent.TransformPoint(localPosition) : localPosition; }
		set { localPosition = Parent ? Parent.InverseTransformPoint(value) : value; }
	}

	public Quaternion rotation {
		get { return Parent ? Parent.rotation * localRotation : localRotation; }
		set { localRotation = Parent ? Parent.rotation.Inverse() * value : value; }
	}

	public Vector3 forward {
		get { return rotation * Vector3.forward; }
	}

	public Vector3 up {
		get { return rotation * Vector3.up; }
	}

	public Vector3 TransformPoint(Vector3 Point) {
		return position + rotation * Point;
	}

	internal Vector3 InverseTransformPoint(Vector3 Point) {
		return rotation.Inverse() * (Point - position);
	}

	public void Rotate(float X, float Y, float Z) {
		localRotation = localRotation * Quaternion.Euler(X, Y, Z);
	}

	public void RotateAround(Vector3 Center, Vector3 Axis, float Angle) {
		Quaternion Turn = Quaternion.AngleAxis(Angle, Axis);
		position = Center + Turn * (position - Center);
		rotation = Turn * rotation;
	}

	public void SetParent(Transform NewParent) {
		Vector3 Position = position;
		Quaternion Rotation = rotation;
		if(Parent) Parent.Children.Remove(this);
		Parent = NewParent;
		if(Parent) Parent.Children.Add(this);
		position = Position;
		rotation = Rotation;
	}

	/// <summary>
	/// Only direct children are matched by name; Unity's Find also takes a path such as a/b.
	/// </summary>
	public Transform Find(string Name) {
		return Children.FirstOrDefault(C => C.gameObject.name == Name);
	}

	public T[] GetComponentsInChildren<T>() {
		if(!gameObject.activeInHierarchy) return new T[0];
		return gameObject.Components.OfType<T>().Concat(Children.SelectMany(C => C.GetComponentsInChildren<T>())).ToArray();
	}
}
