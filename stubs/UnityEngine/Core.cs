// Stand-in for the Unity engine: objects, components and behaviours (headless, no rendering).
// A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string mName = "";
		internal bool destroyed;

		public virtual string name { get { return mName; } set { mName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if(aNull || bNull){ return aNull && bNull; }
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return this == (o as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		/// <summary>
		/// Destroy acts at once and sends no OnDestroy, unlike Unity, which destroys at the end of
		/// the current frame and calls OnDestroy.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if(obj == null){ return; }
			GameObject go = obj as GameObject;
			if(go != null){ go.DestroyTree(); return; }
			Component c = obj as Component;
			if(c != null){ c.gameObject.RemoveComponent(c); }
			obj.destroyed = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = original as GameObject;
			// Anything other than a GameObject comes back as the same instance, unlike Unity,
			// where instantiating a component clones its whole object and returns the copy of that
			// component.
			if(go == null){ return original; }
			GameObject copy = go.CloneTree(null);
			copy.name = go.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		readonly List<Component> components = new List<Component>();
		bool mActive = true;
		Transform mTransform;
		internal bool asset;

		public GameObject(string name)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.Attach(this);
			components.Add(mTransform);
			roots.Add(this);
		}

		public Transform transform { get { return mTransform; } }
		public int layer { get; set; }
		public bool active { get { return mActive; } set { mActive = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		internal bool activeInHierarchy
		{
			get { return mActive && !destroyed && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActiveRecursively(bool state)
		{
			mActive = state;
			foreach(Transform child in transform.children){ child.gameObject.SetActiveRecursively(state); }
		}

		public T GetComponent<T>() where T : Component
		{
			foreach(Component c in components){ if(c is T){ return (T)c; } }
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach(Component c in components)
			{
				for(Type t = c.GetType(); t != null; t = t.BaseType){ if(t.Name == type){ return c; } }
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			foreach(RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if(GetComponent(req.type.Name) == null){ AddComponent(req.type); }
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			// Awake is sent as soon as the component is added, even on an inactive object, unlike
			// Unity, which holds Awake until the object first becomes active.
			if(mb != null){ Behaviours.Register(mb); }
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			components.Remove(c);
			c.destroyed = true;
		}

		internal void DestroyTree()
		{
			foreach(Transform child in transform.children.ToArray()){ child.gameObject.DestroyTree(); }
			foreach(Component c in components){ c.destroyed = true; }
			if(transform.parent != null){ transform.parent.children.Remove(transform); }
			roots.Remove(this);
			destroyed = true;
		}

		internal GameObject CloneTree(Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.layer = layer;
			copy.mActive = mActive;
			copy.mTransform.CopyPose(mTransform);
			foreach(Component c in components)
			{
				if(c is Transform){ continue; }
				Component cc = c.CloneFor(copy);
				copy.components.Add(cc);
				MonoBehaviour mb = cc as MonoBehaviour;
				if(mb != null){ Behaviours.Register(mb); }
			}
			if(parent != null){ copy.transform.parent = parent; }
			foreach(Transform child in transform.children.ToArray()){ child.gameObject.CloneTree(copy.transform); }
			return copy;
		}

		/// Finds an active object by name, or by a path from a root object ("A/B").
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach(GameObject root in roots.ToArray())
			{
				if(!root.activeInHierarchy){ continue; }
				GameObject hit = path.Length > 1 || name.StartsWith("/") ? root.FindPath(path, 0) : root.FindByName(name);
				if(hit != null){ return hit; }
			}
			return null;
		}

		GameObject FindPath(string[] path, int index)
		{
			if(path[index] == ""){ return index + 1 < path.Length ? FindPath(path, index + 1) : null; }
			if(name != path[index] || !activeInHierarchy){ return null; }
			if(index == path.Length - 1){ return this; }
			foreach(Transform child in transform.children)
			{
				GameObject hit = child.gameObject.FindPath(path, index + 1);
				if(hit != null){ return hit; }
			}
			return null;
		}

		GameObject FindByName(string target)
		{
			if(!activeInHierarchy){ return null; }
			if(name == target){ return this; }
			foreach(Transform child in transform.children)
			{
				GameObject hit = child.gameObject.FindByName(target);
				if(hit != null){ return hit; }
			}
			return null;
		}
	}

	public class Component : Object
	{
		GameObject mGameObject;

		internal void Attach(GameObject go) { mGameObject = go; }
		internal Component CloneFor(GameObject go)
		{
			// This is a shallow copy: fields that point at objects inside the cloned tree still
			// point at the originals, unlike Unity, which points such references at the copies.
			Component c = (Component)MemberwiseClone();
			c.mGameObject = go;
			c.OnCloned();
			return c;
		}
		internal virtual void OnCloned() { }

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public Renderer renderer { get { return mGameObject.renderer; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public T GetComponent<T>() where T : Component { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return mGameObject.GetComponent(type); }
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform mParent;
		Vector3 mLocalPosition;
		Quaternion mLocalRotation = new Quaternion(0, 0, 0, 1);
		Vector3 mLocalScale = new Vector3(1, 1, 1);

		internal Transform() { }
		internal override void OnCloned() { children = new List<Transform>(); mParent = null; }
		internal void CopyPose(Transform t) { mLocalPosition = t.mLocalPosition; mLocalRotation = t.mLocalRotation; mLocalScale = t.mLocalScale; }

		public Transform parent
		{
			get { return mParent; }
			set
			{
				if(mParent != null){ mParent.children.Remove(this); } else { GameObject.roots.Remove(gameObject); }
				mParent = value;
				if(mParent != null){ mParent.children.Add(this); } else { GameObject.roots.Add(gameObject); }
			}
		}
		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		/// <summary>
		/// Rotation here is only the local rotation, unlike Unity, where it is the world rotation
		/// that includes the parents' rotations.
		/// </summary>
		public Quaternion rotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

		/// World position: rotation is ignored, scale and offsets of the parents are applied.
		public Vector3 position
		{
			get
			{
				if(mParent == null){ return mLocalPosition; }
				Vector3 p = mParent.position;
				Vector3 s = mParent.lossyScale;
				return new Vector3(p.x + mLocalPosition.x * s.x, p.y + mLocalPosition.y * s.y, p.z + mLocalPosition.z * s.z);
			}
			set
			{
				if(mParent == null){ mLocalPosition = value; return; }
				Vector3 p = mParent.position;
				Vector3 s = mParent.lossyScale;
				mLocalPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
			}
		}

		internal Vector3 lossyScale
		{
			get
			{
				if(mParent == null){ return mLocalScale; }
				Vector3 s = mParent.lossyScale;
				return new Vector3(s.x * mLocalScale.x, s.y * mLocalScale.y, s.z * mLocalScale.z);
			}
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled sends no OnEnable or OnDisable here, unlike Unity; Frame only skips
		/// disabled behaviours.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Coroutine.Start(this, routine);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	/// Calls the engine messages of every live behaviour, as the player loop does.
	internal static class Behaviours
	{
		static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();

		internal static void Register(MonoBehaviour mb)
		{
			all.Add(mb);
			Send(mb, "Awake");
		}

		internal static void Frame()
		{
			all.RemoveAll(b => b.destroyed);
			foreach(MonoBehaviour mb in all.ToArray())
			{
				if(mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy){ continue; }
				if(!mb.started){ mb.started = true; Send(mb, "Start"); }
				// Only Start and Update are sent each frame, with no LateUpdate or FixedUpdate,
				// unlike Unity's player loop.
				Send(mb, "Update");
			}
		}

		internal static void SendAll(string message, params object[] args)
		{
			foreach(MonoBehaviour mb in all.ToArray()){ if(!mb.destroyed){ Send(mb, message, args); } }
		}

		static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m = mb.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(m == null || m.GetParameters().Length != args.Length){ return; }
			try
			{
				m.Invoke(mb, args);
			}
			catch(TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}
	}
}
