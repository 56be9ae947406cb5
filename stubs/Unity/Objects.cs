// Stand-in for the Unity engine: objects, components, the transform hierarchy, messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed, pendingDestroy;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal Object Copy() { return (Object)MemberwiseClone(); }
		internal virtual bool Dead { get { return destroyed; } }

		/// <summary>Acts at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null && !obj.pendingDestroy)
			{
				obj.pendingDestroy = true;
				Engine.destroyQueue.Add(obj);
			}
		}

		/// <summary>Copies a GameObject with its children and components.</summary>
		public static Object Instantiate(Object original)
		{
			// Only a GameObject is copied here, and any other object, a component included, gives
			// null, whereas Unity also clones a component together with its GameObject and returns
			// the copied component.
			GameObject source = original as GameObject;
			return source == null ? null : Engine.Clone(source);
		}

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.Dead, bNull = (object)b == null || b.Dead;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene = true;
		bool active = true;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject() : this("New Game Object") { }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && inScene && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
				Engine.ActivationChanged(this, !was);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		/// <summary>Looks on this object and its children, passing over inactive ones.</summary>
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>()
		{
			return Engine.Subtree(this).Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		}

		public T AddComponent<T>() where T : Component, new() { return Add(new T()); }

		/// <summary>Adds a component that the host has set up, as a scene holds it.</summary>
		public T Add<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			if (activeInHierarchy && !Engine.loading)
				Engine.Wake(component as MonoBehaviour);
			return component;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = activeInHierarchy && Engine.Send(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (GameObject o in Engine.Subtree(this).Where(o => o.activeInHierarchy).ToList())
				received |= Engine.Send(o, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		/// <summary>Find and the tag searches see active objects only.</summary>
		public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy); }
		/// <summary>
		/// Any string counts as a tag in this stub, so a tag that is not defined just finds nothing
		/// and gives null here or an empty array below, where Unity throws a UnityException for an
		/// undefined tag.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		internal override bool Dead { get { return destroyed || (gameObject is GameObject go && go.destroyed); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		/// <summary>Turning it on or off calls OnEnable or OnDisable on an active object.</summary>
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
					Engine.Invoke(behaviour, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal bool done;
		internal int frame;
		internal float until;

		/// <summary>Runs to the next yield; the wait it asks for starts now.</summary>
		internal void Step(MonoBehaviour owner)
		{
			frame = Engine.frameCount;
			try
			{
				done = !routine.MoveNext();
			}
			catch (Exception e)
			{
				done = true;
				Debug.LogError(e.ToString());
			}
			// Only WaitForSeconds delays the routine; any other yielded value, a Coroutine
			// included, resumes it in the next frame, whereas Unity holds a routine that yields a
			// coroutine until that coroutine has finished.
			WaitForSeconds wait = done ? null : routine.Current as WaitForSeconds;
			until = wait == null ? 0 : Time.time + wait.seconds;
		}

		internal bool Ready { get { return !done && frame < Engine.frameCount && Time.time >= until; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal bool awoken, started;

		/// <summary>Runs to the first yield at once; none starts on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine { routine = routine };
			coroutines.Add(coroutine);
			coroutine.Step(this);
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.Where(c => c.routine == routine))
				c.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines)
				c.done = true;
		}
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localScale = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		/// <summary>Setting it keeps the world position and rotation.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			// Only the world position and rotation are kept; localScale stays as it was, while
			// Unity's parent setter also changes localScale to keep the world scale as nearly as
			// it can.
			set
			{
				bool was = gameObject.activeInHierarchy;
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				if (was != gameObject.activeInHierarchy)
					Engine.ActivationChanged(gameObject, !was);
			}
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = localPos + localRot * Vector3.Scale(localScale, point);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(localRot) * ((parentTransform == null ? point : parentTransform.InverseTransformPoint(point)) - localPos);
			return new Vector3(Div(local.x, localScale.x), Div(local.y, localScale.y), Div(local.z, localScale.z));
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		/// <summary>A path such as "Coin/Quad"; inactive children are found too.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	/// <summary>
	/// The host's side of the stand-in: loads a scene built in code, runs frames, and keeps what
	/// happens at the end of a frame.
	/// </summary>
	public static class Engine
	{
		public const float fixedDeltaTime = 0.02f;
		public static int frameCount;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static bool loading, loadRequested;
		static List<Action> nextFrame = new List<Action>();
		static Action buildScene;
		static float fixedTime;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static IEnumerable<GameObject> Objects { get { return objects.ToList(); } }

		/// <summary>Runs the action at the start of the next frame, as an answer from the network comes.</summary>
		public static void NextFrame(Action action) { nextFrame.Add(action); }

		/// <summary>Loads the scene that the action builds; Application.LoadLevel loads it again.</summary>
		public static void LoadScene(Action build)
		{
			buildScene = build;
			Load();
		}

		/// <summary>Takes an object out of the scene, so that it serves as a prefab.</summary>
		public static GameObject Asset(GameObject go)
		{
			foreach (GameObject o in Subtree(go))
			{
				o.inScene = false;
				objects.Remove(o);
			}
			return go;
		}

		static void Load()
		{
			loadRequested = false;
			foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList())
				Object.Destroy(o);
			FlushDestroyed();
			objects.Clear();
			loading = true;
			buildScene();
			loading = false;
			foreach (GameObject o in objects.ToList())
				if (o.activeInHierarchy)
					foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
						Wake(b);
		}

		/// <summary>One frame: FixedUpdate steps at 50 per second of scaled time, then Update, then coroutines.</summary>
		public static void Frame(float seconds)
		{
			frameCount++;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			List<Action> answers = nextFrame;
			nextFrame = new List<Action>();
			foreach (Action a in answers)
				a();

			StartPending();
			float frameDelta = Time.deltaTime;
			for (fixedTime += frameDelta; fixedTime >= fixedDeltaTime - 1e-5f; fixedTime -= fixedDeltaTime)
			{
				Time.deltaTime = fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics.Step(fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			StartPending();
			// No LateUpdate follows Update and the coroutines in this frame, whereas Unity calls
			// LateUpdate on each enabled behaviour after them.
			CallAll("Update");

			foreach (MonoBehaviour b in Behaviours())
			{
				foreach (Coroutine c in b.coroutines.ToList())
					if (c.Ready && b.gameObject.activeInHierarchy)
						c.Step(b);
				b.coroutines.RemoveAll(c => c.done);
			}

			FlushDestroyed();
			Input.keysUp.Clear();
			if (loadRequested)
				Load();
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		static void StartPending()
		{
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Invoke(b, "Start");
				}
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.enabled && !b.pendingDestroy && !b.gameObject.pendingDestroy && b.gameObject.activeInHierarchy)
					Invoke(b, method);
		}

		/// <summary>Calls OnApplicationPause on every active behaviour.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in Behaviours())
				Invoke(b, "OnApplicationPause", paused);
		}

		internal static IEnumerable<GameObject> Subtree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToList())
				foreach (GameObject o in Subtree(child.gameObject))
					yield return o;
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (b == null) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Invoke(b, "Awake");
			}
			if (b.enabled && b.gameObject.activeInHierarchy)
				Invoke(b, "OnEnable");
		}

		/// <summary>Awake and OnEnable, or OnDisable, for the objects under root whose activeInHierarchy changed.</summary>
		internal static void ActivationChanged(GameObject root, bool nowActive)
		{
			if (loading) return;
			foreach (MonoBehaviour b in root.components.OfType<MonoBehaviour>().ToList())
			{
				if (nowActive)
					Wake(b);
				else
				{
					b.StopAllCoroutines();
					if (b.awoken && b.enabled)
						Invoke(b, "OnDisable");
				}
			}
			if (!nowActive)
				Physics.Forget(root);
			foreach (Transform child in root.transform.children.ToList())
				if (child.gameObject.activeSelf)
					ActivationChanged(child.gameObject, nowActive);
		}

		/// <summary>OnDisable of what was active, then OnDestroy, then the objects are gone.</summary>
		static void FlushDestroyed()
		{
			while (destroyQueue.Count > 0)
			{
				List<Object> queue = destroyQueue;
				destroyQueue = new List<Object>();
				List<GameObject> gone = queue.OfType<GameObject>().SelectMany(Subtree).Where(o => !o.destroyed).Distinct().ToList();
				List<MonoBehaviour> behaviours = gone.SelectMany(o => o.components.OfType<MonoBehaviour>())
					.Concat(queue.OfType<MonoBehaviour>()).Where(b => !b.destroyed && b.awoken).ToList();
				foreach (MonoBehaviour b in behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy).ToList())
				{
					b.StopAllCoroutines();
					Invoke(b, "OnDisable");
				}
				foreach (MonoBehaviour b in behaviours)
					Invoke(b, "OnDestroy");
				foreach (Component c in queue.OfType<Component>())
				{
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
				foreach (GameObject o in gone)
				{
					Physics.Forget(o);
					o.destroyed = true;
					objects.Remove(o);
					if (o.transform.parent != null)
						o.transform.parent.children.Remove(o.transform);
				}
			}
		}

		internal static GameObject Clone(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			loading = true;
			GameObject copy = CloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (Component c in map.Values.OfType<Component>())
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped))
							f.SetValue(c, mapped);
			loading = wasLoading;
			if (copy.activeInHierarchy && !loading)
				ActivationChanged(copy, true);
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			copy.SetActive(source.activeSelf);
			foreach (Component c in source.components.Skip(1))
			{
				// MemberwiseClone copies every field, private ones too, and shares lists, arrays
				// and other reference values with the source, whereas Unity copies only serialized
				// fields, builds new lists and arrays for them and leaves other fields at their
				// initial values.
				Component clone = (Component)c.Copy();
				clone.gameObject = copy;
				if (clone is MonoBehaviour b)
				{
					b.coroutines = new List<Coroutine>();
					b.awoken = b.started = false;
				}
				copy.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>SendMessage: the method of that name on each behaviour of the object, private ones too.</summary>
		internal static bool Send(GameObject target, string method, object value)
		{
			bool received = false;
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
				received |= Invoke(b, method, value);
			return received;
		}

		internal static bool Invoke(MonoBehaviour b, string method, object value = null)
		{
			MethodInfo m = Method(b.GetType(), method);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			if (ps.Length == 1 && value != null)
				args[0] = ps[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
			try
			{
				object result = m.Invoke(b, args);
				if (result is IEnumerator routine)
					b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
			return true;
		}

		static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[key] = m;
			}
			return m;
		}
	}
}
