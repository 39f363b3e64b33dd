// Stands in for the trigger contacts of Unity's physics: after each frame's Update, two enabled colliders on active
// objects whose boxes overlap (a BoxCollider's bounds, any other collider a unit box at its transform) are in
// contact; when a contact begins each side's scripts get OnTriggerEnter(the other collider).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Contacts
	{
		private static HashSet<Tuple<Collider, Collider>> s_setContacts = new HashSet<Tuple<Collider, Collider>>();
		private static Dictionary<Type, MethodInfo> s_dicReceivers = new Dictionary<Type, MethodInfo>();

		internal static void Step()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_listComponents)
				{
					if (c is Collider col && col.enabled && !c.m_bDestroyed)
						list.Add(col);
				}
			}

			HashSet<Tuple<Collider, Collider>> setNow = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < list.Count; ++i)
			{
				for (int j = i + 1; j < list.Count; ++j)
				{
					if (list[i].gameObject != list[j].gameObject && Overlap(BoxOf(list[i]), BoxOf(list[j])))
						setNow.Add(Tuple.Create(list[i], list[j]));
				}
			}

			foreach (Tuple<Collider, Collider> pair in setNow)
			{
				if (!s_setContacts.Contains(pair))
				{
					Send(pair.Item1, pair.Item2);
					Send(pair.Item2, pair.Item1);
				}
			}
			s_setContacts = setNow;
		}

		private static Bounds BoxOf(Collider col)
		{
			return col is BoxCollider ? col.bounds : new Bounds(col.transform.position, Vector3.one);
		}

		private static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
			return aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y && aMin.z <= bMax.z && bMin.z <= aMax.z;
		}

		// OnTriggerEnter to every script of the collider's object that declares it.
		private static void Send(Collider col, Collider other)
		{
			if (col.m_bDestroyed || col.gameObject == null)
				return;
			foreach (Component c in col.gameObject.m_listComponents.ToArray())
			{
				MethodInfo mi = ReceiverOf(c.GetType());
				if (mi == null || c.m_bDestroyed)
					continue;
				try
				{
					mi.Invoke(c, new object[] { other });
				}
				catch (TargetInvocationException e)
				{
					Engine.LogException(e.InnerException ?? e);
				}
			}
		}

		private static MethodInfo ReceiverOf(Type type)
		{
			MethodInfo mi;
			if (!s_dicReceivers.TryGetValue(type, out mi))
			{
				for (Type t = type; t != null && mi == null; t = t.BaseType)
					mi = t.GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(Collider) }, null);
				s_dicReceivers[type] = mi;
			}
			return mi;
		}
	}
}
