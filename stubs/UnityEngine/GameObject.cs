// Stands in for UnityEngine.GameObject: name, active state, tag, layer and the components of one object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_listComponents = new List<Component>();
		internal bool m_bActiveSelf = true;
		internal bool m_bAsset;				// a template from Resources: not in the scene, never updated
		internal bool m_bDontDestroyOnLoad;
		private Transform m_Transform;

		/// <summary>
		/// An undefined tag is simply stored in this stub, while Unity throws when a tag that is
		/// not defined is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool bAsset)
		{
			this.name = name;
			m_bAsset = bAsset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Transform.m_Messages = Engine.MessagesOf(typeof(Transform));
			m_listComponents.Add(m_Transform);
			if (!bAsset)
				Engine.Register(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_bActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_bAsset || m_bDestroyed)
					return false;
				for (Transform tf = m_Transform; tf != null; tf = tf.parent)
				{
					if (!tf.gameObject.m_bActiveSelf)
						return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_bActiveSelf == value)
				return;
			bool bWas = activeInHierarchy;
			m_bActiveSelf = value;
			Engine.ActiveChanged(this, bWas);
		}

		public Component AddComponent(Type componentType)
		{
			// Only the first type named by each RequireComponent is added here; Unity also adds
			// the second and third types the attribute can name.
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_listComponents.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_listComponents)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach (Component c in GetComponentsInChildren(type, false))
				return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(this, type, includeInactive, list);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			Component[] arr = GetComponentsInChildren(typeof(T), includeInactive);
			T[] result = new T[arr.Length];
			for (int i = 0; i < arr.Length; ++i)
				result[i] = (T)(object)arr[i];
			return result;
		}

		// Depth first, the object itself first, like Unity.
		private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.m_bActiveSelf)
				return;
			foreach (Component c in go.m_listComponents)
			{
				if (type.IsInstanceOfType(c))
					list.Add(c);
			}
			foreach (Transform child in go.transform.m_listChildren)
				Collect(child.gameObject, type, includeInactive, list);
		}

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, value, true, options);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Objects())
			{
				// Names are matched whole here, so a name containing '/' is not read as a path;
				// Unity walks the hierarchy for such names.
				if (go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}
	}
}
