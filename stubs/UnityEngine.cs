// Stand-in for Unity (UnityEngine): not Unity, but a small UI-only world written from the game's
// calls. Objects, components, messages found by reflection, coroutines and the frame loop; the
// host (the example) advances it through Host.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }

		/// <summary>Deep copy of the object's tree; a component gives the same component of the copy.</summary>
		public static T Instantiate<T>(T original) where T : Object {
			var component = original as Component;
			var source = component != null ? component.gameObject : (GameObject)(Object)original;
			var copy = source.Copy();
			copy.name = source.name + "(Clone)";
			Host.Attach(copy);
			return component != null ? (T)(Object)copy.components[source.components.IndexOf(component)] : (T)(Object)copy;
		}

		/// <summary>Destroys a GameObject with its children at once.</summary>
		public static void Destroy(Object obj) {
			// Unity's Destroy also takes a component and removes only it, but here anything other
			// than a GameObject throws InvalidCastException. Unity defers the removal to the end
			// of the frame and sends OnDestroy, while here the hierarchy goes at once and no
			// OnDestroy is sent.
			var gameObject = (GameObject)obj;
			if (gameObject.activeInHierarchy) {
				Host.Propagate(gameObject, false);
			}
			gameObject.transform.SetParent(null);
			Host.Forget(gameObject);
		}

		internal Object Clone() {
			var copy = (Object)MemberwiseClone();
			copy.id = ++lastId;
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name) {
			this.name = name;
			// Every new object gets a RectTransform here, while in Unity a GameObject made with
			// new gets a plain Transform.
			components.Add(new RectTransform { owner = this });
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			var wasActive = activeInHierarchy;
			active = value;
			if (wasActive != activeInHierarchy) {
				Host.Propagate(this, !wasActive);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			var component = (Component)Activator.CreateInstance(type);
			component.owner = this;
			components.Add(component);
			Host.Attach(component);
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		/// <summary>Components of this object and its descendants that are active, depth first.</summary>
		public T[] GetComponentsInChildren<T>() {
			if (!activeInHierarchy) {
				return new T[0];
			}
			return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		internal GameObject Copy() {
			var copy = new GameObject(name) { active = active };
			copy.components.Clear();
			foreach (var component in components) {
				copy.components.Add(component.CopyTo(copy));
			}
			foreach (var child in transform.children) {
				var childCopy = child.gameObject.Copy();
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }

		internal virtual Component CopyTo(GameObject copy) {
			var component = (Component)Clone();
			component.owner = copy;
			return component;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here, so setting it sends no OnEnable or OnDisable, unlike Unity's enabled
		/// property, which does.
		/// </summary>
		public bool enabled = true;
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Only a direct child's exact name matches here, while Unity's Find also follows a path
		/// such as "a/b" down through descendants.
		/// </summary>
		public Transform Find(string childName) { return children.FirstOrDefault(child => child.name == childName); }

		/// <summary>
		/// localPosition is left as it was, while Unity's SetParent(parent) keeps the world
		/// position by default and so changes localPosition.
		/// </summary>
		public void SetParent(Transform newParent) {
			var wasActive = gameObject.activeInHierarchy;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (wasActive != gameObject.activeInHierarchy) {
				Host.Propagate(gameObject, !wasActive);
			}
		}

		internal override Component CopyTo(GameObject copy) {
			var copied = (Transform)base.CopyTo(copy);
			copied.parentTransform = null;
			copied.children = new List<Transform>();
			return copied;
		}
	}

	/// <summary>Every object's transform; anchoredPosition and localPosition share one value.</summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, destroyed;

		internal bool live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

		/// <summary>Runs the routine at once up to its first yield; refused on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Host.Log("error: Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			Host.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		internal void Send(string message) {
			var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try {
				method?.Invoke(this, null);
			}
			catch (Exception e) {
				Host.LogException(e);
			}
		}

		internal override Component CopyTo(GameObject copy) {
			var component = (MonoBehaviour)base.CopyTo(copy);
			component.awoken = component.started = false;
			return component;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	/// <summary>A running routine: nested enumerators run on its stack, each yield sets what it waits for.</summary>
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		Func<bool> waiting;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Step() {
			while (!done) {
				if (waiting != null) {
					if (waiting()) {
						return;
					}
					waiting = null;
				}
				if (stack.Count == 0) {
					done = true;
					return;
				}
				var top = stack.Peek();
				try {
					if (!top.MoveNext()) {
						stack.Pop();
						continue;
					}
				}
				catch (Exception e) {
					Host.LogException(e);
					done = true;
					return;
				}
				waiting = Until(top.Current);
			}
		}

		Func<bool> Until(object yielded) {
			var routine = yielded as IEnumerator;
			var seconds = yielded as WaitForSeconds;
			var coroutine = yielded as Coroutine;
			var instruction = yielded as CustomYieldInstruction;
			if (routine != null) {
				stack.Push(routine);
				return null;
			}
			if (seconds != null) {
				var end = Host.time + seconds.seconds;
				return () => Host.time < end;
			}
			if (coroutine != null) {
				return () => !coroutine.done;
			}
			if (instruction != null) {
				return () => instruction.keepWaiting;
			}
			var frame = Host.frame;
			return () => Host.frame == frame;
		}
	}

	/// <summary>
	/// Not Unity API: the host's entry. Frame advances game time by one frame (Start, Update,
	/// tweens, coroutines); TakeLog returns and clears what was logged (sounds, URLs, errors).
	/// </summary>
	public static class Host
	{
		internal static float time;
		internal static int frame;
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<string> log = new List<string>();

		public static void Frame(float deltaTime) {
			frame++;
			time += deltaTime;
			foreach (var behaviour in behaviours.Where(b => b.live && !b.started).ToArray()) {
				behaviour.started = true;
				behaviour.Send("Start");
			}
			// Only Start and Update are sent each frame, while Unity also sends FixedUpdate and
			// LateUpdate.
			foreach (var behaviour in behaviours.Where(b => b.live && b.started).ToArray()) {
				behaviour.Send("Update");
			}
			DG.Tweening.DOTween.Update(deltaTime);
			foreach (var coroutine in coroutines.ToArray()) {
				coroutine.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		public static string[] TakeLog() {
			var lines = log.ToArray();
			log.Clear();
			return lines;
		}

		internal static void Log(string line) { log.Add(line); }

		internal static void LogException(Exception e) {
			while (e is TargetInvocationException && e.InnerException != null) {
				e = e.InnerException;
			}
			Log("error: " + e.GetType().Name + ": " + e.Message);
		}

		/// <summary>Registers new behaviours; on an active object they get Awake and OnEnable.</summary>
		internal static void Attach(Object obj) {
			var gameObject = obj as GameObject ?? ((Component)obj).gameObject;
			var added = obj is GameObject ? gameObject.GetAll<MonoBehaviour>() : new[] { obj as MonoBehaviour };
			foreach (var behaviour in added.Where(b => b != null)) {
				behaviours.Add(behaviour);
				if (behaviour.gameObject.activeInHierarchy) {
					Wake(behaviour);
				}
			}
		}

		internal static void Forget(GameObject gameObject) {
			foreach (var behaviour in gameObject.GetAll<MonoBehaviour>()) {
				behaviour.destroyed = true;
				behaviours.Remove(behaviour);
			}
		}

		/// <summary>An object's hierarchy turned active or inactive: messages and coroutines follow.</summary>
		internal static void Propagate(GameObject gameObject, bool active) {
			foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray()) {
				if (active) {
					Wake(behaviour);
					continue;
				}
				foreach (var coroutine in coroutines.Where(c => c.owner == behaviour)) {
					coroutine.done = true;
				}
				if (behaviour.enabled) {
					behaviour.Send("OnDisable");
				}
			}
			foreach (var child in gameObject.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) {
					Propagate(child.gameObject, active);
				}
			}
		}

		static void Wake(MonoBehaviour behaviour) {
			if (!behaviour.awoken) {
				behaviour.awoken = true;
				behaviour.Send("Awake");
			}
			if (behaviour.enabled) {
				behaviour.Send("OnEnable");
			}
		}

		static IEnumerable<T> GetAll<T>(this GameObject gameObject) {
			return gameObject.components.OfType<T>().Concat(gameObject.transform.children.SelectMany(child => child.gameObject.GetAll<T>())).ToArray();
		}
	}
}
