// Stands in for the Unity engine (UnityEngine): objects, components, the transform hierarchy and
// coroutines, with only the members the game, its host and its tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null)
				Engine.pendingDestroy.Add(obj);
		}

		public static Object Instantiate(Object original)
		{
			var go = original as GameObject;
			// Instantiating anything but a GameObject returns the very same object here. Unity
			// clones the component's whole GameObject and returns the copy's matching component.
			return go == null ? original : Engine.Clone(go, go.transform.position, go.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var go = original as GameObject;
			return go == null ? original : Engine.Clone(go, position, rotation);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var active = Engine.SceneObjects().Where(go => go.activeInHierarchy);
			return typeof(T) == typeof(GameObject) ? active.Cast<T>().ToArray() : active.SelectMany(go => go.components).OfType<T>().ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? ((Component)target).gameObject;
			// The root of the target's hierarchy is marked, whereas Unity applies
			// DontDestroyOnLoad only to root objects and warns when given a child.
			go.transform.root.gameObject.dontDestroyOnLoad = true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public bool CompareTag(string tag) { return gameObject.tag == tag; }

		/// <summary>Called on each component of a fresh clone, before its messages.</summary>
		internal virtual void OnCloned() { }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				var mb = this as MonoBehaviour;
				if (mb != null)
					Engine.Refresh(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enableSent, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }

		internal override void OnCloned()
		{
			awoken = enableSent = started = false;
		}
	}

	public class YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal int yieldFrame;
		internal float resumeTime;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The min and max are dropped, while Unity's RangeAttribute keeps them as fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		internal bool isPrefab, dontDestroyOnLoad;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public bool activeInHierarchy
		{
			get
			{
				if (!active || destroyed)
					return false;
				var parent = transform.parent;
				return parent == null ? !isPrefab : parent.gameObject.activeInHierarchy;
			}
		}

		internal bool inScene { get { return !destroyed && !transform.root.gameObject.isPrefab; } }

		public void SetActive(bool value)
		{
			active = value;
			Engine.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			Engine.FillSerializedFields(component);
			components.Add(component);
			// The RectTransform is added beside the Transform at index 0, which transform keeps
			// returning. In Unity, a RectTransform takes the Transform's place.
			if (component is UI.Graphic && GetComponent<RectTransform>() == null)
				AddComponent<RectTransform>();
			var mb = component as MonoBehaviour;
			if (mb != null)
				Engine.Refresh(mb);
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public Component[] GetComponents(Type type) { return components.Where(type.IsInstanceOfType).ToArray(); }

		public T GetComponentInChildren<T>()
		{
			foreach (var go in transform.Descendants())
				if (go.activeInHierarchy && go.GetComponent<T>() != null)
					return go.GetComponent<T>();
			return default(T);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		/// <summary>Calls the named method on every script of this object, as an animation event does.</summary>
		public void SendMessage(string methodName)
		{
			// A name that no script defines is skipped silently, whereas Unity's SendMessage
			// without options logs an error when nothing receives it.
			foreach (var mb in components.OfType<MonoBehaviour>().ToList())
				Engine.Send(mb, methodName);
		}

		public static GameObject Find(string name)
		{
			return Engine.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = p;
				rotation = r;
				Engine.RefreshTree(gameObject);
			}
		}

		public Vector3 TransformPoint(Vector3 point) { return position + rotation * point; }

		public void LookAt(Vector3 worldPosition)
		{
			if (worldPosition != position)
				rotation = Quaternion.LookRotation(worldPosition - position);
		}

		/// <summary>Finds a child by name, or by a path such as "a/b".</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (var part in path.Split('/'))
			{
				current = current.children.FirstOrDefault(c => c.gameObject.name == part);
				if (current == null)
					return null;
			}
			return current;
		}

		public Transform FindChild(string name) { return Find(name); }

		internal IEnumerable<GameObject> Descendants()
		{
			yield return gameObject;
			foreach (var child in children.ToList())
				foreach (var go in child.Descendants())
					yield return go;
		}
	}
}
