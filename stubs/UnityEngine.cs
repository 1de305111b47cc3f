// A plain stand-in for Unity 4.x, only what this project calls: no gravity, moving bodies, collisions,
// rendering or sound, and Instantiate copies no children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public struct Vector2(float x, float y) { public float x = x, y = y; }

public struct Vector3(float x, float y, float z) {
	public float x = x, y = y, z = z;
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
}

public struct Quaternion { }

public struct Color { public static Color green; }

public static class Time { public const float deltaTime = 0.02f; public static float time; }

public static class Debug {
	public static void Log(object message) => Console.WriteLine(message);
	public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
}

public class Object {
	public string name;
	/// <summary>
	/// Only null is false here, whereas in Unity a destroyed object also tests false.
	/// </summary>
	public static implicit operator bool(Object o) => o is not null;

	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		GameObject from = original as GameObject ?? ((Component)original).gameObject, copy = new GameObject(from.name + "(Clone)") { tag = from.tag, layer = from.layer };
		copy.components = from.components.Select(c => (Component)c.MemberwiseClone()).ToList();
		copy.components.ForEach(c => c.gameObject = copy);
		copy.transform.position = position;
		// Cloned components keep their field references, so a copy's links still point at the
		// original's objects, where Unity would remap them to the copy.
		return original is Component ? copy.components[from.components.IndexOf((Component)original)] : copy;
	}
}

public class GameObject : Object {
	public string tag;
	public int layer;
	internal List<Component> components = new();
	public GameObject(string name) { this.name = name; AddComponent<Transform>(); Engine.objects.Add(this); }
	public Transform transform => GetComponent<Transform>();
	public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
	public Renderer renderer => GetComponent<Renderer>();
	public T AddComponent<T>() where T : Component, new() { T c = new T { gameObject = this }; components.Add(c); return c; }
	public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);
	public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);
	/// <summary>
	/// A message that no component can take is skipped silently here, whereas Unity's default logs
	/// an error.
	/// </summary>
	public void SendMessage(string method, object value = null) => Engine.Call(components, method, value);
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public new string name => gameObject.name;
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component {
	public static void print(object message) => Debug.Log(message);
	public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
}

public class Transform : Component {
	public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
	public Quaternion rotation;
	public Transform parent;
	// A child follows its parent, mirrored by its localScale.x; position sets roots only.
	public Vector3 position {
		get => parent ? parent.position + new Vector3(localPosition.x * parent.localScale.x, localPosition.y, localPosition.z) : localPosition;
		set => localPosition = value;
	}
	public void Translate(float x, float y, float z) => localPosition += new Vector3(x, y, z);
}

public class Renderer : Component { public bool enabled = true; }

public class Rigidbody2D : Component {
	public Vector2 velocity;
	public void AddForce(Vector2 force) { velocity.x += force.x * Time.deltaTime; velocity.y += force.y * Time.deltaTime; }
}

public class Animator : Component {
	Dictionary<string, bool> bools = new();
	public void SetBool(string name, bool value) => bools[name] = value;
	public bool GetBool(string name) => bools.GetValueOrDefault(name);
}

public class ParticleSystem : Component { public bool isPlaying; public void Play() => isPlaying = true; }

public class AudioClip : Object { }

public class AudioSource : Component { public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log(clip.name + " at " + position); }

public class WaitForSeconds(float seconds) { public float seconds = seconds; }

public class Collision2D(GameObject gameObject) { public GameObject gameObject = gameObject; }

public struct LayerMask {
	public int value;
	static List<string> names = new();
	public static implicit operator int(LayerMask mask) => mask.value;
	/// <summary>
	/// An unknown name gets the next free index here, whereas Unity returns -1.
	/// </summary>
	public static int NameToLayer(string name) { if (!names.Contains(name)) names.Add(name); return names.IndexOf(name); }
}

public class BoxCollider2D : Component { public Vector2 size; }

public static class Physics2D {
	// Within the radius along x and along y.
	public static BoxCollider2D OverlapCircle(Vector2 p, float radius, int layerMask) => Engine.objects.Select(o => o.GetComponent<BoxCollider2D>())
		.FirstOrDefault(box => box && (layerMask >> box.gameObject.layer & 1) == 1 && Math.Abs(p.x - box.transform.position.x) <= box.size.x / 2 + radius && Math.Abs(p.y - box.transform.position.y) <= box.size.y / 2 + radius);

	// Tries a hundred points along the line.
	public static BoxCollider2D Linecast(Vector2 a, Vector2 b, int layerMask) => Enumerable.Range(0, 101).Select(i => OverlapCircle(new Vector2(a.x + (b.x - a.x) * i / 100, a.y + (b.y - a.y) * i / 100), 0, layerMask)).FirstOrDefault(box => box);
}

// Not Unity's: its loop, stepped by hand; Start runs on the first step only.
public static class Engine {
	internal static List<GameObject> objects = new();
	static Dictionary<IEnumerator, float> waiting = new();

	public static void Step() {
		List<Component> all = objects.SelectMany(o => o.components).ToList();
		if (Time.time == 0) Call(all, "Start", null);
		Time.time += Time.deltaTime;
		Call(all, "FixedUpdate", null);
		foreach (var w in waiting.ToList()) if (w.Value <= Time.time) Resume(w.Key);
	}

	public static void Clear() { objects.Clear(); waiting.Clear(); Time.time = 0; }

	internal static void Call(List<Component> components, string method, object value) {
		foreach (MonoBehaviour b in components.OfType<MonoBehaviour>())
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, value == null ? null : new[] { value });
	}

	internal static void Resume(IEnumerator routine) {
		waiting.Remove(routine);
		if (routine.MoveNext()) waiting[routine] = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0);
	}
}

}
