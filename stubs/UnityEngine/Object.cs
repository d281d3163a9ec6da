// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string m_strName;
		[NonSerialized] internal bool m_bDestroyed;

		public virtual string name
		{
			get { return m_strName; }
			set { m_strName = value; }
		}

		internal static bool IsNull(Object o)
		{
			return (object)o == null || o.m_bDestroyed;
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool bX = IsNull(x), bY = IsNull(y);
			if (bX || bY)
				return bX && bY;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		internal Object CloneAsset()
		{
			return (Object)MemberwiseClone();
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			EngineHost.ScheduleDestroy(obj, t);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineHost.Clone(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)EngineHost.Clone(original, false, Vector3.zero, Quaternion.identity);
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_ltComponents = new List<Component>();
		internal bool m_bActiveSelf = true;
		internal bool m_bPrefab;
		internal int m_nStamp;
		internal Transform m_transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			// Every GameObject in this stub gets a RectTransform, whereas Unity gives a plain
			// Transform unless the object is a UI element.
			m_transform = new RectTransform();
			m_transform.m_gameObject = this;
			m_ltComponents.Add(m_transform);
			EngineHost.OnCreated(this);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public bool activeSelf
		{
			get { return m_bActiveSelf; }
		}

		// 프리팹(씬 밖) 오브젝트는 false
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
				{
					if (!t.m_gameObject.m_bActiveSelf)
						return false;
					if (t.m_parent == null)
						return !t.m_gameObject.m_bPrefab && !t.m_gameObject.m_bDestroyed;
				}
				return false;
			}
		}

		internal bool IsPrefab
		{
			get
			{
				Transform t = m_transform;
				while (t.m_parent != null)
					t = t.m_parent;
				return t.m_gameObject.m_bPrefab;
			}
		}

		public void SetActive(bool value)
		{
			if (value == m_bActiveSelf)
				return;
			bool bWas = activeInHierarchy;
			m_bActiveSelf = value;
			if (value)
				m_nStamp = EngineHost.NextStamp();
			EngineHost.OnHierarchyChanged(this, bWas);
		}

		public Component AddComponent(Type componentType)
		{
			return EngineHost.AddComponent(this, componentType, true);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_ltComponents)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			// Unity returns null when no component matches, but this stub adds an engine component
			// type on the spot, so the caller gets a placeholder.
			if (EngineHost.IsEngineComponent(type))
				return AddComponent(type);
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			List<T> lt = new List<T>();
			foreach (Component c in m_ltComponents)
			{
				if (c is T)
					lt.Add((T)(object)c);
			}
			return lt.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		// an inactive object answers nothing unless includeInactive (so no placeholder is made on it)
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> lt = new List<T>();
			EngineHost.Collect<T>(this, includeInactive, true, lt);
			if (lt.Count > 0)
				return lt[0];
			if (EngineHost.IsEngineComponent(typeof(T)) && (includeInactive || m_bActiveSelf))
				return (T)(object)AddComponent(typeof(T));
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> lt = new List<T>();
			EngineHost.Collect<T>(this, includeInactive, false, lt);
			return lt.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				foreach (Component c in t.m_gameObject.m_ltComponents)
				{
					if (c is T)
						return (T)(object)c;
				}
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			EngineHost.SendMessage(this, methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			EngineHost.SendMessage(this, methodName, value, true);
		}

		public static GameObject Find(string name)
		{
			return EngineHost.Find(name);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.m_transform; }
		}

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_gameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_gameObject.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName)
		{
			m_gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			m_gameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		bool m_bEnabled = true;

		public bool enabled
		{
			get { return m_bEnabled; }
			// Only the flag changes here, while Unity also calls OnEnable or OnDisable when this
			// flips on an active object.
			set { m_bEnabled = value; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_bAwoken;
		[NonSerialized] internal bool m_bStarted;
		[NonSerialized] internal int m_nStamp;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return EngineHost.StartCoroutine(this, methodName, value);
		}

		public void Invoke(string methodName, float time)
		{
			EngineHost.Invoke(this, methodName, time);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal List<Transform> m_ltChildren = new List<Transform>();
		Vector3 m_vLocalPosition = Vector3.zero;
		Quaternion m_qLocalRotation = Quaternion.identity;
		Vector3 m_vLocalScale = Vector3.one;

		public Vector3 localPosition
		{
			get { return m_vLocalPosition; }
			set { m_vLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_qLocalRotation; }
			set { m_qLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_vLocalScale; }
			set { m_vLocalScale = value; }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_vLocalPosition : m_parent.TransformPoint(m_vLocalPosition); }
			set { m_vLocalPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_qLocalRotation : m_parent.rotation * m_qLocalRotation; }
			set { m_qLocalRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_vLocalScale : Vector3.Scale(m_parent.lossyScale, m_vLocalScale); }
		}

		public Vector3 TransformPoint(Vector3 v)
		{
			return position + rotation * Vector3.Scale(lossyScale, v);
		}

		public Vector3 InverseTransformPoint(Vector3 v)
		{
			return Vector3.Scale(Quaternion.Inverse(rotation) * (v - position), Inv(lossyScale));
		}

		static Vector3 Inv(Vector3 v)
		{
			return new Vector3(v.x == 0f ? 0f : 1f / v.x, v.y == 0f ? 0f : 1f / v.y, v.z == 0f ? 0f : 1f / v.z);
		}

		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 vPos = position;
			Quaternion qRot = rotation;
			Vector3 vScale = lossyScale;
			EngineHost.Reparent(this, p);
			if (worldPositionStays)
			{
				position = vPos;
				rotation = qRot;
				m_vLocalScale = m_parent == null ? vScale : Vector3.Scale(vScale, Inv(m_parent.lossyScale));
			}
		}

		public int childCount
		{
			get { return m_ltChildren.Count; }
		}

		// 자리표시: 없는 자식은 만든다
		public Transform GetChild(int index)
		{
			// Unity throws for an index at or beyond childCount, but this stub creates children
			// named Child0, Child1 and so on up to the index.
			while (m_ltChildren.Count <= index)
				EngineHost.MakeChild(this, "Child" + m_ltChildren.Count);
			return m_ltChildren[index];
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		// 자리표시: 없는 이름은 만든다 ("a/b" 경로도)
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string strPart in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in t.m_ltChildren)
				{
					if (child.name == strPart)
					{
						found = child;
						break;
					}
				}
				// A missing segment is created here, so this never returns null, unlike Unity,
				// whose Find returns null for a path that does not exist.
				t = found != null ? found : EngineHost.MakeChild(t, strPart);
			}
			return t;
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> lt = EngineHost.SiblingsOf(this);
			lt.Remove(this);
			lt.Insert(Math.Max(0, Math.Min(index, lt.Count)), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
			m_gameObject.m_nStamp = EngineHost.NextStamp();
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 m_vSizeDelta = new Vector2(100f, 100f);

		public Vector2 sizeDelta
		{
			get { return m_vSizeDelta; }
			set { m_vSizeDelta = value; }
		}

		public Rect rect
		{
			// Unity derives rect from anchors, pivot and sizeDelta, but this stub assumes a
			// centred pivot with no anchor stretch: a sizeDelta of 100 by 60 gives a rect at (-50,
			// -30) sized 100 by 60.
			get { return new Rect(-m_vSizeDelta.x * 0.5f, -m_vSizeDelta.y * 0.5f, m_vSizeDelta.x, m_vSizeDelta.y); }
		}
	}
}
