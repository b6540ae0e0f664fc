// Stand-in for UnityEngine.Object (Unity 4 API): instantiation, deferred destruction and Unity's null semantics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceID = 1;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] int instanceID = nextInstanceID++;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return instanceID;
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return IsNull(this);
			}
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return instanceID;
		}

		/// <summary>
		/// The short type name is used here; Unity's ToString gives the full name, as in "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>Copy of an asset (material, mesh, texture...) for Instantiate.</summary>
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceID = nextInstanceID++;
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				Engine.ScheduleDestroy(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
			{
				Engine.DestroyNow(obj);
			}
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsAssignableFrom(typeof(GameObject)))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in FindObjectsOfType(typeof(T)))
			{
				list.Add((T)o);
			}
			return list.ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}
	}

	/// <summary>Instantiate: clones a hierarchy and its components as Unity's serializer would.</summary>
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceRoot = original as GameObject;
			Component sourceComponent = original as Component;
			if (sourceComponent != null)
			{
				sourceRoot = sourceComponent.gameObject;
			}
			if (sourceRoot == null)
			{
				return original.CloneAsset();
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject cloneRoot = CloneStructure(sourceRoot, null, map);
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
			{
				if (pair.Key is Component)
				{
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			cloneRoot.name = sourceRoot.name + "(Clone)";
			if (position.HasValue)
			{
				cloneRoot.transform.position = position.Value;
				cloneRoot.transform.rotation = rotation.Value;
			}
			else if (sourceRoot.transform.parent != null)
			{
				cloneRoot.transform.localPosition = sourceRoot.transform.position;
				cloneRoot.transform.localRotation = sourceRoot.transform.rotation;
			}
			Engine.Activate(cloneRoot);
			return map[original];
		}

		static GameObject CloneStructure(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name, true);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.SetActiveFlag(source.activeSelf);
			map[source] = clone;
			map[source.transform] = clone.transform;
			Transform t = clone.transform;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			if (parent != null)
			{
				t.AttachTo(parent);
			}
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component copy = Create(c.GetType());
				clone.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				CloneStructure(child.gameObject, t, map);
			}
			clone.constructing = false;
			return clone;
		}

		/// <summary>A new component whose serialized fields hold what Unity's serializer gives them: empty arrays, lists and strings, new serializable objects.</summary>
		internal static Component Create(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			for (Type t = type; t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Only public fields are filled here; Unity's serializer also fills private
					// fields marked [SerializeField].
					if (field.GetValue(component) != null || field.IsNotSerialized || field.IsInitOnly || !field.IsPublic
						|| !IsSerializable(field.FieldType) || typeof(Object).IsAssignableFrom(field.FieldType))
					{
						continue;
					}
					Type f = field.FieldType;
					if (f == typeof(string))
					{
						field.SetValue(component, "");
					}
					else if (f.IsArray)
					{
						field.SetValue(component, Array.CreateInstance(f.GetElementType(), 0));
					}
					else if (!f.IsValueType && f.GetConstructor(Type.EmptyTypes) != null)
					{
						field.SetValue(component, Activator.CreateInstance(f));
					}
				}
			}
			return component;
		}

		static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
		{
			bool builtIn = source.GetType().Assembly == typeof(Object).Assembly;
			for (Type type = source.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsNotSerialized || field.IsInitOnly)
					{
						continue;
					}
					// Private [SerializeField] fields of scripts are not copied here, so the clone
					// keeps the values its constructor gave them; Unity copies those fields.
					if (!builtIn && (!field.IsPublic || !IsSerializable(field.FieldType)))
					{
						continue;
					}
					field.SetValue(target, CopyValue(field.GetValue(source), map, builtIn));
				}
			}
			if (source is Behaviour)
			{
				((Behaviour)target).enabledFlag = ((Behaviour)source).enabledFlag;
			}
		}

		static bool IsSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializable(type.GetGenericArguments()[0]);
			}
			if (typeof(Delegate).IsAssignableFrom(type))
			{
				return false;
			}
			return type.IsValueType || type.IsSerializable;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, bool shallow)
		{
			// A null field stays null in the clone here; Unity's serializer keeps no null in a
			// serialized string, array, list or [Serializable] class field of a script and gives
			// such a field an empty or new value.
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			Array array = value as Array;
			if (array != null && array.Rank == 1)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, shallow), i);
				}
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, map, shallow));
				}
				return copy;
			}
			if (shallow || type.IsValueType || !type.IsSerializable)
			{
				return value;
			}
			object instance = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null)
			{
				instance = ctor.Invoke(null);
			}
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsNotSerialized || field.IsInitOnly || !field.IsPublic || !IsSerializable(field.FieldType))
					{
						continue;
					}
					field.SetValue(instance, CopyValue(field.GetValue(value), map, false));
				}
			}
			return instance;
		}
	}
}
