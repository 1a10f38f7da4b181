// Part of the stand-in for the Unity engine (headless): Transform, the hierarchy and world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Coordinate space of Rotate and Translate.</summary>
	public enum Space
	{
		World,
		Self
	}

	/// <summary>Position, rotation and scale relative to the parent; the parent/children hierarchy.</summary>
	public class Transform : Component, IEnumerable
	{
		[System.NonSerialized] internal Transform m_parent;
		[System.NonSerialized] internal List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position
		{
			get { return (object)m_parent != null ? m_parent.TransformPoint(m_localPosition) : m_localPosition; }
			set { m_localPosition = (object)m_parent != null ? m_parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return (object)m_parent != null ? m_parent.rotation * m_localRotation : m_localRotation; }
			set { m_localRotation = (object)m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value; }
		}

		public Vector3 lossyScale
		{
			get { return (object)m_parent != null ? Vector3.Scale(m_parent.lossyScale, m_localScale) : m_localScale; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>Setting keeps the world placement, as Unity does.</summary>
		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value); }
		}

		void SetParent(Transform newParent)
		{
			if ((object)newParent == m_parent)
			{
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if ((object)m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = newParent;
			if ((object)newParent != null)
			{
				newParent.m_children.Add(this);
				if (newParent.gameObject.m_isAsset && !gameObject.m_isAsset)
				{
					Engine.MakeAsset(gameObject);
				}
			}
			position = pos;
			rotation = rot;
			Vector3 ps = (object)m_parent != null ? m_parent.lossyScale : Vector3.one;
			m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			if (wasActive != gameObject.activeInHierarchy)
			{
				Engine.ActivationChanged(gameObject, !wasActive);
			}
		}

		static float Div(float a, float b)
		{
			return b == 0 ? a : a / b;
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_parent != null)
				{
					t = t.m_parent;
				}
				return t;
			}
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_children).GetEnumerator();
		}

		/// <summary>A child by name.</summary>
		public Transform Find(string name)
		{
			// Only direct children are matched, by exact name, and destroyed ones are skipped. A
			// name with slashes is compared whole here, unlike Unity, whose Find also follows a
			// path such as "Arm/Hand" through the hierarchy.
			foreach (Transform c in m_children)
			{
				if (c.gameObject.name == name && !c.m_destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return (object)m_parent != null ? m_parent.TransformPoint(local) : local;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = (object)m_parent != null ? m_parent.InverseTransformPoint(p) : p;
			Vector3 v = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
			return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		}

		/// <summary>In its own space.</summary>
		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
			{
				m_localRotation = m_localRotation * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f)
			{
				rotation = Quaternion.LookRotation(d, Vector3.up);
			}
		}
	}
}
