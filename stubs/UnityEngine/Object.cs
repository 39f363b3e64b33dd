// Stands in for UnityEngine.Object: names, Unity's null test for destroyed objects, Instantiate, Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string m_strName = string.Empty;
		internal bool m_bDestroyed;

		public virtual string name
		{
			get { return m_strName; }
			set { m_strName = value; }
		}

		// Unity's ==: a destroyed object equals null.
		private static bool IsNull(Object o)
		{
			return (object)o == null || o.m_bDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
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

		internal Object CloneMembers()
		{
			return (Object)MemberwiseClone();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go)
				return Engine.Clone(go);
			if (original is Component c)
			{
				GameObject goClone = Engine.Clone(c.gameObject);
				return goClone.m_listComponents[c.gameObject.m_listComponents.IndexOf(c)];
			}
			// A null original reaches this line and fails with a NullReferenceException, while
			// Unity throws an ArgumentException for a null original.
			Object o = original.CloneMembers();
			o.m_bDestroyed = false;
			o.name = original.name + "(Clone)";
			return o;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform tf = o is GameObject go ? go.transform : (o as Component)?.transform;
			if (tf != null)
			{
				tf.position = position;
				tf.rotation = rotation;
			}
			return o;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.m_bDontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					return go;
				foreach (Component c in go.m_listComponents)
				{
					if (type.IsInstanceOfType(c))
						return c;
				}
			}
			return null;
		}
	}
}
