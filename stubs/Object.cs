// Stand-in for the Unity engine's scene objects: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Only the members that the game scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string m_name = string.Empty;
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static implicit operator bool(Object o) { return o != null && !o.m_destroyed; }

		public static Object Instantiate(Object original)
		{
			// Casts to GameObject, so passing a component throws InvalidCastException here,
			// whereas Unity copies the component's object and returns the copied component.
			GameObject copy = Engine.clone((GameObject)original, null);
			Engine.m_roots.Add(copy);
			return copy;
		}

		public static void Destroy(Object o) { Engine.m_toDestroy.Add(o); }

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			go.m_dontDestroy = true;
		}

		internal Object cloneMembers() { return (Object)MemberwiseClone(); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_dontDestroy;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform();
			attach(transform);
			if (inScene) Engine.m_roots.Add(this);
		}

		internal void attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { m_active = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			attach(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}

		public static GameObject Find(string name)
		{
			// Compares the whole name only, whereas Unity's GameObject.Find also follows a path
			// with slashes.
			foreach (GameObject go in Engine.activeObjects())
				if (go.name == name) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.activeObjects())
				if (go.tag == tag) return go;
			return null;
		}

		/// <summary>Calls the named method, private ones too, on each behaviour of this object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in m_components.ToArray())
			{
				MethodInfo m = Engine.findMethod(c.GetType(), methodName);
				if (m == null || !(c is MonoBehaviour)) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new object[] { Engine.convert(value, ps[0].ParameterType) };
				object result = m.Invoke(c, args);
				if (result is IEnumerator) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			c.step();
			if (!c.m_done) Engine.m_coroutines.Add(c);
			return c;
		}
	}

	public class Transform : Component
	{
		private Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				// Leaves localPosition as it is, so the world position moves with the new parent,
				// unlike Unity's setter, which keeps the world position.
				if (m_parent != null) m_parent.m_children.Remove(this);
				else Engine.m_roots.Remove(gameObject);
				m_parent = value;
				if (value != null) value.m_children.Add(this);
				else Engine.m_roots.Add(gameObject);
			}
		}

		public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }

		/// <summary>
		/// Rotation plays no part here, in lossyScale or in InverseTransformPoint, unlike Unity,
		/// which applies the transform's rotation.
		/// </summary>
		public Vector3 position { get { return m_parent == null ? localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, localPosition); } }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 d = p - position;
			Vector3 s = lossyScale;
			return new Vector3(d.x / s.x, d.y / s.y, s.z == 0 ? d.z : d.z / s.z);
		}

		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }

		public Transform FindChild(string name)
		{
			foreach (Transform t in m_children)
				if (t.name == name) return t;
			return null;
		}
	}
}
