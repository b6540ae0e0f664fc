// Stand-in for UnityEngine.GameObject (Unity 4 API): components, active state, tags, layers, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool constructing;
		[NonSerialized] internal bool isPrefab;
		bool activeFlag = true;
		Transform myTransform;

		public int layer;
		public bool isStatic;
		/// <summary>
		/// Any string is taken here; Unity throws when a script sets a tag that is not defined in
		/// the tag manager.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		internal GameObject(string name, bool constructing)
		{
			this.name = name;
			this.constructing = constructing;
			myTransform = new Transform();
			Attach(myTransform);
			Engine.objects.Add(this);
			Engine.changes++;
		}

		public Transform transform
		{
			get { return myTransform; }
		}

		internal bool inScene
		{
			get { return !destroyed && !myTransform.root.gameObject.isPrefab; }
		}

		public bool activeSelf
		{
			get { return activeFlag; }
		}

		public bool activeInHierarchy
		{
			get { return activeFlag && (myTransform.parent == null || myTransform.parent.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
		}

		internal void SetActiveFlag(bool value)
		{
			activeFlag = value;
			Engine.changes++;
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value)
			{
				return;
			}
			List<GameObject> before = Engine.ActiveHierarchy(this);
			activeFlag = value;
			Engine.changes++;
			Engine.ActivationChanged(this, before);
		}

		internal void Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
			Engine.changes++;
		}

		public Component AddComponent(Type componentType)
		{
			foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type required = ((RequireComponent)attribute).m_Type0;
				if (GetComponent(required) == null)
				{
					AddComponent(required);
				}
			}
			Component component = Cloner.Create(componentType);
			Attach(component);
			if (!constructing && inScene && activeInHierarchy)
			{
				Engine.AwakeAndEnable(component);
			}
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component[] GetComponents(Type type)
		{
			return components.FindAll(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			if (activeInHierarchy)
			{
				Component own = GetComponent(type);
				if (own != null)
				{
					return own;
				}
			}
			foreach (Transform child in myTransform.children)
			{
				Component found = child.gameObject.GetComponentInChildren(type);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<Component> list = new List<Component>();
			CollectInChildren(typeof(T), list);
			return list.ConvertAll(c => (T)(object)c).ToArray();
		}

		void CollectInChildren(Type type, List<Component> list)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			list.AddRange(GetComponents(type));
			foreach (Transform child in myTransform.children)
			{
				child.gameObject.CollectInChildren(type, list);
			}
		}

		public bool CompareTag(string tag)
		{
			// A plain string comparison, so a tag that is not defined just gives false here; Unity
			// throws for such a tag.
			return this.tag == tag;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Engine.CheckReceiver(Engine.Send(this, methodName, value), methodName, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Engine.CheckReceiver(Engine.Broadcast(this, methodName, parameter), methodName, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (name.Contains("/"))
				{
					string path = name.TrimStart('/');
					string first = path.Split('/')[0];
					if (go.name == first && go.myTransform.parent == null)
					{
						Transform found = path == first ? go.myTransform : go.myTransform.Find(path.Substring(first.Length + 1));
						if (found != null)
						{
							return found.gameObject;
						}
					}
				}
				else if (go.name == name)
				{
					return go;
				}
			}
			return null;
		}

		/// <summary>
		/// A tag that no object carries gives an empty array here, defined or not; Unity throws
		/// when the tag is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.tag == tag && go.activeInHierarchy)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}
}
