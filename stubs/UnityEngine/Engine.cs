// Not in Unity: the stand-in's player loop (frames, fixed steps, messages, invokes, coroutines, destroys) and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		internal static bool inFixedStep;
		internal static float frameTime;
		internal static float frameDelta;

		public static float time { get { return inFixedStep ? fixedTime : frameTime; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float fixedDeltaTime = 0.02f;
		public static float fixedTime { get; internal set; }
		public static float timeScale = 1f;
		public static int frameCount { get; internal set; }
	}

	/// <summary>Not in Unity: the host's handle on the loop.</summary>
	public static class Engine
	{
		/// <summary>Not in Unity: real seconds one Step() lasts.</summary>
		const float frameSeconds = 0.02f;

		internal static List<GameObject> objects = new List<GameObject>();
		/// <summary>Counts changes to what the scene holds (objects, components, activity, parents, Awake, destroys); the scans below are kept until it moves.</summary>
		internal static int changes;
		static int sceneVersion = -1, liveVersion = -1;
		static GameObject[] sceneObjects;
		static List<MonoBehaviour> liveBehaviours;
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<InvokeEntry> invokes = new List<InvokeEntry>();
		static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
		}

		/// <summary>Not in Unity: runs one frame (fixed steps, Start, Update, coroutines, LateUpdate, OnGUI, destroys, level loads).</summary>
		public static void Step()
		{
			// Each frame advances by a fixed 0.02 s times timeScale, not by measured real time as
			// in Unity. At timeScale 1 the target grows by 0.02 and one 0.02 fixed step runs; at
			// timeScale 2 it grows by 0.04 and two fixed steps run.
			Time.frameCount++;
			Time.frameDelta = frameSeconds * Time.timeScale;
			float target = Time.frameTime + Time.frameDelta;
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= target + 1e-5f)
			{
				Time.inFixedStep = true;
				Time.fixedTime += Time.fixedDeltaTime;
				RunStarts();
				CallAll("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			Time.frameTime = target;
			RunStarts();
			CallAll("Update");
			RunInvokes();
			ResumeCoroutines();
			CallAll("LateUpdate");
			RenderCameras();
			// OnGUI runs once per frame here. Unity calls it several times per frame, once for
			// each GUI event such as layout, repaint and input.
			CallAll("OnGUI");
			Input.EndFrame();
			GUI.EndFrame();
			// Scheduled destroys that have come due take effect only here, after rendering and
			// OnGUI. Unity carries out object destruction after the Update loop but before
			// rendering.
			RunDestroys();
			Application.EndFrame();
		}

		/// <summary>Not in Unity: runs frames for the given seconds of real time.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / frameSeconds));
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		/// <summary>Not in Unity: empties the world (scene, prefabs, pending work) and resets time and host input.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
				go.destroyed = true;
			}
			objects.Clear();
			changes++;
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			Physics.Reset();
			Time.frameTime = 0f;
			Time.frameDelta = 0f;
			Time.fixedTime = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			Input.Reset();
			GUI.Reset();
		}

		/// <summary>Not in Unity: makes the object an asset (a prefab): not in the scene, no messages; Instantiate of it makes scene objects.</summary>
		public static GameObject MarkPrefab(GameObject go)
		{
			go.isPrefab = true;
			changes++;
			return go;
		}

		internal static GameObject[] SceneObjects()
		{
			if (sceneVersion != changes)
			{
				sceneObjects = objects.FindAll(go => go.inScene).ToArray();
				sceneVersion = changes;
			}
			return sceneObjects;
		}

		/// <summary>Destroys every scene object (LoadLevel).</summary>
		internal static void UnloadScene()
		{
			foreach (GameObject go in new List<GameObject>(SceneObjects()))
			{
				if (!go.destroyed && go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
		}

		// ---- lifecycle ----

		internal static void AwakeAndEnable(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (!c.awoken)
			{
				c.awoken = true;
				changes++;
				if (mb != null)
				{
					CallMethod(mb, "Awake", null, false);
				}
			}
			Behaviour b = c as Behaviour;
			if (mb != null && b.enabledFlag && !c.destroyed && c.gameObject.activeInHierarchy)
			{
				CallMethod(mb, "OnEnable", null, false);
			}
		}

		/// <summary>Awake and OnEnable for a fresh hierarchy (Instantiate).</summary>
		internal static void Activate(GameObject root)
		{
			if (!root.inScene)
			{
				return;
			}
			foreach (GameObject go in ActiveHierarchy(root))
			{
				foreach (Component c in go.components.ToArray())
				{
					if (!c.destroyed && go.activeInHierarchy)
					{
						AwakeAndEnable(c);
					}
				}
			}
		}

		/// <summary>The objects of the hierarchy under root that are active in the hierarchy now.</summary>
		internal static List<GameObject> ActiveHierarchy(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			CollectActive(root.transform, list);
			return list;
		}

		static void CollectActive(Transform t, List<GameObject> list)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			list.Add(t.gameObject);
			foreach (Transform child in t.children)
			{
				CollectActive(child, list);
			}
		}

		internal static void ActivationChanged(GameObject root, List<GameObject> before)
		{
			if (!root.inScene || root.constructing)
			{
				return;
			}
			List<GameObject> after = ActiveHierarchy(root);
			foreach (GameObject go in before)
			{
				if (!after.Contains(go))
				{
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.enabledFlag && mb.awoken && !mb.destroyed)
						{
							CallMethod(mb, "OnDisable", null, false);
						}
					}
					coroutines.RemoveAll(co => co.owner.gameObject == go);
				}
			}
			foreach (GameObject go in after)
			{
				if (!before.Contains(go))
				{
					foreach (Component c in go.components.ToArray())
					{
						if (!c.destroyed && go.activeInHierarchy)
						{
							AwakeAndEnable(c);
						}
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || mb.destroyed || !mb.gameObject.inScene || !mb.gameObject.activeInHierarchy)
			{
				return;
			}
			CallMethod(mb, mb.enabledFlag ? "OnEnable" : "OnDisable", null, false);
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			if (liveVersion == changes)
			{
				return liveBehaviours;
			}
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && mb.awoken)
					{
						list.Add(mb);
					}
				}
			}
			liveBehaviours = list;
			liveVersion = changes;
			return list;
		}

		static bool IsLive(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabledFlag && mb.gameObject.activeInHierarchy && mb.gameObject.inScene;
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (!mb.started && IsLive(mb))
				{
					mb.started = true;
					CallMethod(mb, "Start", null, false);
				}
			}
		}

		static void CallAll(string message)
		{
			// As Unity: a behaviour enabled during this pass gets the message from the next pass on.
			foreach (MonoBehaviour mb in LiveBehaviours().FindAll(IsLive))
			{
				if (mb.started && IsLive(mb) && Methods(mb.GetType(), message).Length > 0)
				{
					CallMethod(mb, message, null, false);
				}
			}
		}

		// As Unity: each enabled camera renders after LateUpdate, and the scripts on it get
		// OnPreRender before and OnPostRender after.
		static void RenderCameras()
		{
			// Cameras go in the order allCameras gives, and nothing is drawn between OnPreRender
			// and OnPostRender. Unity orders cameras by depth and renders each one between the two
			// messages.
			foreach (Camera cam in Camera.allCameras)
			{
				foreach (string message in new string[] { "OnPreRender", "OnPostRender" })
				{
					foreach (Component c in cam.gameObject.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.started && IsLive(mb) && Methods(mb.GetType(), message).Length > 0)
						{
							CallMethod(mb, message, null, false);
						}
					}
				}
			}
		}

		// ---- messages ----

		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methodCache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				methodCache[type] = byName;
			}
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						{
							list.Add(m);
						}
					}
				}
				found = list.ToArray();
				byName[name] = found;
			}
			return found;
		}

		/// <summary>Calls the named method on the behaviour as a message; the overload that fits the argument wins. Returns its result, or null when there is no such method.</summary>
		internal static object CallMethod(MonoBehaviour mb, string name, object arg, bool hasArg, bool startCoroutine = true)
		{
			return Invoke(mb, name, arg, hasArg, startCoroutine, out bool _);
		}

		static object Invoke(MonoBehaviour mb, string name, object arg, bool hasArg, bool startCoroutine, out bool found)
		{
			found = false;
			MethodInfo[] candidates = Methods(mb.GetType(), name);
			if (candidates.Length == 0)
			{
				return null;
			}
			MethodInfo chosen = null;
			object[] args = null;
			if (hasArg && arg != null)
			{
				chosen = Array.Find(candidates, m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
				if (chosen == null)
				{
					chosen = Array.Find(candidates, m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsPrimitive && arg is IConvertible);
					if (chosen != null)
					{
						arg = Convert.ChangeType(arg, chosen.GetParameters()[0].ParameterType);
					}
				}
				if (chosen != null)
				{
					args = new object[] { arg };
				}
			}
			if (chosen == null)
			{
				chosen = Array.Find(candidates, m => m.GetParameters().Length == 0);
			}
			if (chosen == null && (!hasArg || arg == null))
			{
				chosen = candidates[0];
				Type p = chosen.GetParameters()[0].ParameterType;
				args = new object[] { p.IsValueType ? Activator.CreateInstance(p) : null };
			}
			if (chosen == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": no overload takes a " + arg.GetType().Name);
				return null;
			}
			found = true;
			object result = null;
			try
			{
				result = chosen.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
				return null;
			}
			if (startCoroutine && result is IEnumerator)
			{
				return StartCoroutine(mb, (IEnumerator)result);
			}
			return result;
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			if (go.destroyed || !go.inScene || !go.activeInHierarchy)
			{
				return false;
			}
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed)
				{
					bool found;
					Invoke(mb, name, arg, arg != null, true, out found);
					received |= found;
				}
			}
			return received;
		}

		internal static bool Broadcast(GameObject go, string name, object arg)
		{
			bool received = Send(go, name, arg);
			foreach (Transform child in go.transform.children.ToArray())
			{
				received |= Broadcast(child.gameObject, name, arg);
			}
			return received;
		}

		internal static void CheckReceiver(bool received, string name, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
		{
			invokes.Add(new InvokeEntry { owner = mb, method = method, time = Time.time + delay });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry entry in invokes.ToArray())
			{
				if (entry.owner.destroyed)
				{
					invokes.Remove(entry);
					continue;
				}
				if (Time.time + 1e-5f < entry.time)
				{
					continue;
				}
				invokes.Remove(entry);
				CallMethod(entry.owner, entry.method, null, false);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = mb, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			bool moved;
			try
			{
				moved = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
				moved = false;
			}
			if (!moved)
			{
				coroutines.Remove(co);
				return;
			}
			object current = co.routine.Current;
			co.waitingFor = current;
			co.yieldFrame = Time.frameCount;
			co.resumeAt = current is WaitForSeconds ? Time.time + ((WaitForSeconds)current).seconds : 0f;
		}

		static void ResumeCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!coroutines.Contains(co))
				{
					continue;
				}
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				{
					coroutines.Remove(co);
					continue;
				}
				object wait = co.waitingFor;
				bool ready;
				if (wait is WaitForSeconds)
				{
					ready = Time.time + 1e-5f >= co.resumeAt;
				}
				else if (wait is Coroutine)
				{
					// As Unity: yielding a coroutine waits until it has finished.
					ready = !coroutines.Contains((Coroutine)wait);
				}
				else
				{
					ready = co.yieldFrame < Time.frameCount;
				}
				if (ready)
				{
					Advance(co);
				}
			}
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> pending in pendingDestroys.ToArray())
			{
				if (pending.Value <= Time.time + 1e-5f)
				{
					pendingDestroys.Remove(pending);
					if (!pending.Key.destroyed)
					{
						DestroyNow(pending.Key);
					}
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			// Destroying a Transform destroys its whole GameObject here. Unity refuses and logs an
			// error that asks for the GameObject to be destroyed instead.
			if (c is Transform)
			{
				go = c.gameObject;
				c = null;
			}
			if (go != null)
			{
				if (go.inScene && go.activeInHierarchy)
				{
					foreach (GameObject active in ActiveHierarchy(go))
					{
						DisableAll(active);
					}
				}
				MarkDestroyed(go.transform, go.inScene);
				go.transform.AttachTo(null);
			}
			else if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && c.gameObject.inScene)
				{
					if (mb.enabledFlag && c.gameObject.activeInHierarchy)
					{
						CallMethod(mb, "OnDisable", null, false);
					}
					CallMethod(mb, "OnDestroy", null, false);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				changes++;
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DisableAll(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && mb.enabledFlag && !mb.destroyed)
				{
					CallMethod(mb, "OnDisable", null, false);
				}
			}
		}

		static void MarkDestroyed(Transform t, bool inScene)
		{
			foreach (Transform child in t.children.ToArray())
			{
				MarkDestroyed(child, inScene);
			}
			GameObject go = t.gameObject;
			// Every OnDestroy runs while all the object's components are still alive, as in Unity.
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (inScene && mb != null && mb.awoken && !mb.destroyed)
				{
					CallMethod(mb, "OnDestroy", null, false);
				}
			}
			foreach (Component c in go.components)
			{
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
			changes++;
		}
	}
}
