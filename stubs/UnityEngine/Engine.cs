// Stands in for the Unity engine (UnityEngine): the player loop that sends the scripts' messages,
// runs coroutines, steps physics, destroys objects and loads scenes. The host (the example or a
// test) drives it through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What the host calls to play the engine's part.</summary>
	public static class Host
	{
		/// <summary>Builds the named scene's objects, as the scene file would hold them.</summary>
		public static Action<string> SceneBuilder;

		/// <summary>Objects made inside build get their Awake and OnEnable once build returns, as a loaded scene does.</summary>
		public static void Build(Action build)
		{
			Engine.building++;
			try { build(); }
			finally { Engine.building--; }
			if (Engine.building == 0)
				foreach (var go in Engine.SceneObjects().Where(go => go.transform.parent == null).ToList())
					Engine.RefreshTree(go);
		}

		/// <summary>A prefab: outside the scene, sent no messages; Instantiate makes scene objects of it.</summary>
		public static GameObject NewPrefab(string name)
		{
			var go = new GameObject(name);
			go.isPrefab = true;
			return go;
		}

		/// <summary>One frame of 1/60 s scaled by Time.timeScale.</summary>
		public static void Frame() { Engine.Frame(); }

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
				Engine.Frame();
		}

		/// <summary>Steps frames until the condition holds, at most maxFrames; tells whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Engine.Frame();
			}
			return condition();
		}

		/// <summary>Empties the scene, as loading an empty scene would; kept objects stay.</summary>
		public static void ClearScene()
		{
			Engine.UnloadScene();
			Time.timeScale = 1;
			Input.Clear();
		}
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly HashSet<Object> pendingDestroy = new HashSet<Object>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static int building;
		internal static string levelToLoad;
		static float fixedTimeLeft;

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return objects.Where(go => go.inScene).ToList();
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<MonoBehaviour>()
				.Where(mb => mb.started && mb.enabled).ToList();
		}

		#region messages
		static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (var t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				methods[key] = method;
			}
			return method;
		}

		/// <summary>Calls the message if the script has it; one that returns IEnumerator runs as a coroutine.</summary>
		internal static void Send(MonoBehaviour mb, string name, object argument = null)
		{
			var method = Method(mb.GetType(), name);
			if (method == null)
				return;
			try
			{
				var result = method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { argument });
				if (result is IEnumerator)
					StartCoroutine(mb, (IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static void SendToObject(GameObject go, string name, object argument)
		{
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
				Send(mb, name, argument);
		}

		internal static void Refresh(MonoBehaviour mb)
		{
			if (building > 0 || mb.destroyed)
				return;
			if (mb.gameObject.activeInHierarchy)
			{
				if (!mb.awoken)
				{
					mb.awoken = true;
					Send(mb, "Awake");
				}
				if (mb.enabled && !mb.enableSent && mb.gameObject.activeInHierarchy)
				{
					mb.enableSent = true;
					if (!mb.started && !pendingStart.Contains(mb))
						pendingStart.Add(mb);
					Send(mb, "OnEnable");
				}
			}
			if (mb.enableSent && (!mb.enabled || !mb.gameObject.activeInHierarchy))
			{
				mb.enableSent = false;
				if (!mb.gameObject.activeInHierarchy)
					StopCoroutines(mb);
				Send(mb, "OnDisable");
			}
		}

		internal static void RefreshTree(GameObject root)
		{
			if (building > 0)
				return;
			foreach (var go in root.transform.Descendants().ToList())
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
					Refresh(mb);
		}

		static void RunStarts()
		{
			while (true)
			{
				var ready = pendingStart.Where(mb => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy).ToList();
				if (ready.Count == 0)
					return;
				foreach (var mb in ready)
				{
					if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy)
						continue;
					pendingStart.Remove(mb);
					mb.started = true;
					Send(mb, "Start");
				}
			}
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			// Unlike Unity, the routine starts and takes its first step even when the owner's
			// object is inactive. Unity refuses to start a coroutine on an inactive object and
			// logs an error.
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in coroutines.Where(c => c.owner == (object)owner))
				co.done = true;
		}

		static void Step(Coroutine co)
		{
			try
			{
				co.done = !co.routine.MoveNext();
			}
			catch (Exception e)
			{
				co.done = true;
				Debug.LogException(e);
			}
			if (co.done)
				return;
			co.waitFor = co.routine.Current;
			co.yieldFrame = Time.frameCount;
			var wait = co.waitFor as WaitForSeconds;
			if (wait != null)
				co.resumeTime = Time.time + wait.seconds;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToList())
			{
				if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
					continue;
				// A yielded Coroutine lands in the last branch and waits only one frame. In Unity,
				// yielding a Coroutine waits until that routine has finished. Any other yielded
				// value, null included, resumes in the next frame's pass after Update.
				bool ready = endOfFrame ? co.waitFor is WaitForEndOfFrame
					: co.waitFor is WaitForSeconds ? Time.time >= co.resumeTime
					: !(co.waitFor is WaitForEndOfFrame) && co.yieldFrame < Time.frameCount;
				if (ready)
					Step(co);
			}
			coroutines.RemoveAll(co => co.done || co.owner.destroyed);
		}
		#endregion

		#region instantiate and destroy
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>();
			building++;
			var copy = CloneTree(original, map);
			foreach (var component in map.Values.OfType<Component>().ToList())
				FixFields(component, map);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			building--;
			RefreshTree(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject original, Dictionary<object, object> map)
		{
			var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
			copy.SetActive(original.activeSelf);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (var component in original.components.Skip(1))
			{
				var clone = (Component)memberwiseClone.Invoke(component, null);
				clone.gameObject = copy;
				clone.OnCloned();
				copy.components.Add(clone);
				map[component] = clone;
			}
			foreach (var child in original.transform.children.ToList())
			{
				var childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parent = copy.transform;
				childCopy.transform.localPosition = child.localPosition;
				childCopy.transform.localRotation = child.localRotation;
			}
			return copy;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>References into the cloned hierarchy point at the clone's own objects; serializable class fields are copied deep.</summary>
		static void FixFields(object target, Dictionary<object, object> map)
		{
			for (var type = target.GetType(); type != null && type.Assembly != typeof(Engine).Assembly; type = type.BaseType)
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					field.SetValue(target, CopyValue(field.GetValue(target), map));
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			object mapped;
			if (value == null || value is string || value.GetType().IsValueType || value is Delegate)
				return value;
			if (map.TryGetValue(value, out mapped))
				return mapped;
			if (value is Object)
				return value;
			var array = value as Array;
			if (array != null)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(value is IEnumerable))
			{
				var copy = memberwiseClone.Invoke(value, null);
				map[value] = copy;
				FixFields(copy, map);
				return copy;
			}
			return value;
		}

		/// <summary>As Unity's serializer does, a script's empty serialized class, array and list fields get empty values.</summary>
		internal static void FillSerializedFields(object target)
		{
			foreach (var field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				var type = field.FieldType;
				if (field.GetValue(target) != null || (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) || typeof(Object).IsAssignableFrom(type))
					continue;
				if (type.IsArray)
					field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
				else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type))
					field.SetValue(target, Activator.CreateInstance(type));
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			var go = obj as GameObject;
			if (go == null)
			{
				var component = (Component)obj;
				var mb = component as MonoBehaviour;
				if (mb != null && mb.enableSent)
				{
					mb.enableSent = false;
					Send(mb, "OnDisable");
				}
				if (mb != null && mb.awoken)
					Send(mb, "OnDestroy");
				component.destroyed = true;
				component.gameObject.components.Remove(component);
				return;
			}
			foreach (var child in go.transform.children.ToList())
				DestroyNow(child.gameObject);
			foreach (var mb in go.components.OfType<MonoBehaviour>().Where(m => m.enableSent).ToList())
			{
				mb.enableSent = false;
				Send(mb, "OnDisable");
			}
			foreach (var mb in go.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToList())
				Send(mb, "OnDestroy");
			if (go.transform.parent != null)
				go.transform.parent.children.Remove(go.transform);
			foreach (var component in go.components)
				component.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		static void ProcessDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToList();
				pendingDestroy.Clear();
				foreach (var obj in list)
					DestroyNow(obj);
			}
		}

		internal static void UnloadScene()
		{
			Application.isLoadingLevel = true;
			foreach (var go in SceneObjects().Where(go => go.transform.parent == null && !go.dontDestroyOnLoad))
				DestroyNow(go);
			ProcessDestroys();
			pendingStart.RemoveAll(mb => mb.destroyed);
			Physics.Forget();
			Application.isLoadingLevel = false;
		}
		#endregion

		internal static void Frame()
		{
			float dt = Time.timeScale / 60f;
			RunStarts();
			fixedTimeLeft += dt;
			while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedTimeLeft -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (var mb in Live())
					Send(mb, "FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				RunStarts();
			}
			Time.deltaTime = dt;
			Time.time += dt;
			RunStarts();
			foreach (var mb in Live())
				Send(mb, "Update");
			RunCoroutines(false);
			foreach (var mb in Live())
				Send(mb, "LateUpdate");
			RunCoroutines(true);
			ProcessDestroys();
			Input.Clear();
			Time.frameCount++;
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				UnloadScene();
				Application.loadedLevelName = name;
				if (Host.SceneBuilder != null)
					Host.Build(() => Host.SceneBuilder(name));
			}
		}

		internal static void Quit()
		{
			foreach (var mb in SceneObjects().SelectMany(go => go.components).OfType<MonoBehaviour>().Where(mb => mb.awoken).ToList())
				Send(mb, "OnApplicationQuit");
		}
	}
}
