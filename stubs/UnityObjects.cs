// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform), written from this project's calls.
// StandIn.Player runs the messages, coroutines and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool Dead;
		[NonSerialized] string ObjectName = string.Empty;

		public virtual string name
		{
			get { return ObjectName; }
			set { ObjectName = value; }
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object A, Object B)
		{
			bool ANull = ReferenceEquals(A, null) || A.Dead;
			bool BNull = ReferenceEquals(B, null) || B.Dead;
			if (ANull || BNull)
			{
				return ANull && BNull;
			}
			return ReferenceEquals(A, B);
		}

		public static bool operator !=(Object A, Object B)
		{
			return !(A == B);
		}

		public override bool Equals(object O)
		{
			return ReferenceEquals(this, O);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name;
		}

		public static T Instantiate<T>(T Original) where T : Object
		{
			return Player.Instantiate(Original);
		}

		public static void Destroy(Object Obj)
		{
			Player.Destroy(Obj);
		}

		public static void DestroyImmediate(Object Obj)
		{
			Player.DestroyImmediate(Obj);
		}

		public static void DontDestroyOnLoad(Object Target)
		{
			GameObject G = Target as GameObject ?? ((Component)Target).gameObject;
			G.Persistent = true;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> Components = new List<Component>();
		[NonSerialized] internal bool ActiveSelf = true;
		// activeInHierarchy as last told to the object's behaviours.
		[NonSerialized] internal bool WasActive;
		[NonSerialized] internal bool Persistent;
		[NonSerialized] RectTransform Rt;
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string Name)
		{
			name = Name;
			// Every GameObject gets a RectTransform here, where Unity gives a plain Transform
			// unless a RectTransform is asked for.
			Rt = new RectTransform();
			Rt.Owner = this;
			Components.Add(Rt);
			Player.Roots.Add(Rt);
			WasActive = !Player.Loading;
		}

		public Transform transform
		{
			get { return Rt; }
		}

		public bool activeSelf
		{
			get { return ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get { return ActiveSelf && (Rt.Parent == null || Rt.Parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool Value)
		{
			ActiveSelf = Value;
			Player.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type T)
		{
			if (typeof(Transform).IsAssignableFrom(T))
			{
				return Rt;
			}
			Component C = (Component)Activator.CreateInstance(T, true);
			Attach(C);
			MonoBehaviour M = C as MonoBehaviour;
			if (M != null && WasActive)
			{
				Player.Wake(M);
			}
			return C;
		}

		internal void Attach(Component C)
		{
			C.Owner = this;
			Components.Add(C);
			if (C is MonoBehaviour)
			{
				Player.Behaviours.Add((MonoBehaviour)C);
			}
		}

		public T GetComponent<T>()
		{
			foreach (Component C in Components)
			{
				if (C is T && !C.Dead)
				{
					return (T)(object)C;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> Result = new List<T>();
			foreach (Component C in Components)
			{
				if (C is T && !C.Dead)
				{
					Result.Add((T)(object)C);
				}
			}
			return Result.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> Result = new List<T>();
			CollectInChildren(Rt, Result);
			return Result.ToArray();
		}

		static void CollectInChildren<T>(Transform T0, List<T> Result)
		{
			if (!T0.gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (Component C in T0.gameObject.Components)
			{
				if (C is T && !C.Dead)
				{
					Result.Add((T)(object)C);
				}
			}
			foreach (Transform Child in T0.Children)
			{
				CollectInChildren(Child, Result);
			}
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject Owner;

		public GameObject gameObject
		{
			get { return Owner; }
		}

		public Transform transform
		{
			get { return Owner.transform; }
		}

		public override string name
		{
			get { return Owner.name; }
			set { Owner.name = value; }
		}

		public T GetComponent<T>()
		{
			return Owner.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return Owner.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return Owner.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		bool IsEnabled = true;

		public bool enabled
		{
			get { return IsEnabled; }
			set
			{
				if (IsEnabled != value)
				{
					IsEnabled = value;
					Player.EnabledChanged(this);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return IsEnabled && Owner.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool Awoken;
		[NonSerialized] internal bool Started;

		/// <summary>
		/// The first step runs even when the object is inactive, and the routine is dropped on the
		/// next frame; Unity refuses to start a coroutine on an inactive object and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator Routine)
		{
			return Player.StartCoroutine(this, Routine);
		}
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform Parent;
		[NonSerialized] internal List<Transform> Children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; }

		public Quaternion rotation
		{
			// World rotation is a plain sum of Euler angles up the parent chain, which agrees with
			// Unity's quaternion product only for rotations about a single axis.
			get { return Parent == null ? localRotation : Quaternion.Euler(Parent.rotation.eulerAngles + localRotation.eulerAngles); }
		}

		public Transform parent
		{
			get { return Parent; }
		}

		public int childCount
		{
			get { return Children.Count; }
		}

		public Transform GetChild(int Index)
		{
			return Children[Index];
		}

		/// <summary>
		/// The local position is left as it was, so the world position moves with the new parent;
		/// Unity's SetParent keeps the world position by default.
		/// </summary>
		public void SetParent(Transform P)
		{
			Player.SetParent(this, P);
		}

		public int GetSiblingIndex()
		{
			return Siblings().IndexOf(this);
		}

		public void SetAsFirstSibling()
		{
			List<Transform> S = Siblings();
			S.Remove(this);
			S.Insert(0, this);
		}

		public void SetAsLastSibling()
		{
			List<Transform> S = Siblings();
			S.Remove(this);
			S.Add(this);
		}

		List<Transform> Siblings()
		{
			return Parent != null ? Parent.Children : Player.Roots;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}
}
