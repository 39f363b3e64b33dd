// Stands in for UnityEngine.Transform: the object's place in the hierarchy, with local and world position,
// rotation and scale (world values are worked out through the parents).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal List<Transform> m_listChildren = new List<Transform>();
		internal Transform m_Parent;
		private Vector3 m_v3LocalPosition = Vector3.zero;
		private Quaternion m_qLocalRotation = Quaternion.identity;
		private Vector3 m_v3LocalScale = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return m_v3LocalPosition; }
			set { m_v3LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_qLocalRotation; }
			set { m_qLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_v3LocalScale; }
			set { m_v3LocalScale = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_v3LocalPosition : m_Parent.TransformPoint(m_v3LocalPosition); }
			set { m_v3LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_qLocalRotation : m_Parent.rotation * m_qLocalRotation; }
			set { m_qLocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0f, 0f, 1f); }
		}

		internal Vector3 lossyScale
		{
			get
			{
				Vector3 v = m_v3LocalScale;
				for (Transform tf = m_Parent; tf != null; tf = tf.m_Parent)
					v = new Vector3(v.x * tf.m_v3LocalScale.x, v.y * tf.m_v3LocalScale.y, v.z * tf.m_v3LocalScale.z);
				return v;
			}
		}

		// Setting the parent keeps the world position, rotation and scale, as Unity does.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (m_Parent == value)
					return;
				Vector3 v3Position = position;
				Quaternion qRotation = rotation;
				Vector3 v3Scale = lossyScale;
				bool bWas = gameObject.activeInHierarchy;
				m_Parent?.m_listChildren.Remove(this);
				m_Parent = value;
				m_Parent?.m_listChildren.Add(this);
				position = v3Position;
				rotation = qRotation;
				Vector3 v3ParentScale = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
				m_v3LocalScale = new Vector3(Div(v3Scale.x, v3ParentScale.x), Div(v3Scale.y, v3ParentScale.y), Div(v3Scale.z, v3ParentScale.z));
				Engine.ActiveChanged(gameObject, bWas);
			}
		}

		public Transform root
		{
			get
			{
				Transform tf = this;
				while (tf.m_Parent != null)
					tf = tf.m_Parent;
				return tf;
			}
		}

		private static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		internal Vector3 TransformPoint(Vector3 v)
		{
			Vector3 v3Local = m_v3LocalPosition + m_qLocalRotation * new Vector3(v.x * m_v3LocalScale.x, v.y * m_v3LocalScale.y, v.z * m_v3LocalScale.z);
			return m_Parent == null ? v3Local : m_Parent.TransformPoint(v3Local);
		}

		internal Vector3 InverseTransformPoint(Vector3 v)
		{
			Vector3 v3Local = m_Parent == null ? v : m_Parent.InverseTransformPoint(v);
			Vector3 v3 = Quaternion.Inverse(m_qLocalRotation) * (v3Local - m_v3LocalPosition);
			return new Vector3(Div(v3.x, m_v3LocalScale.x), Div(v3.y, m_v3LocalScale.y), Div(v3.z, m_v3LocalScale.z));
		}

		public void Rotate(Vector3 eulerAngles)
		{
			m_qLocalRotation = m_qLocalRotation * Quaternion.Euler(eulerAngles);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Vector3 n = axis.normalized;
			float fHalf = angle * 0.5f * (float)Math.PI / 180f;
			float fSin = (float)Math.Sin(fHalf);
			Quaternion q = new Quaternion(n.x * fSin, n.y * fSin, n.z * fSin, (float)Math.Cos(fHalf));
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		/// <summary>
		/// Only direct children are matched, by their exact name, while Unity's FindChild, like
		/// Find, also takes a slash-separated path such as "a/b" to reach deeper children.
		/// </summary>
		public Transform FindChild(string name)
		{
			foreach (Transform child in m_listChildren)
			{
				if (child.name == name)
					return child;
			}
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_listChildren).GetEnumerator();
		}
	}
}
