// Stand-in for the Unity player loop: the part of the engine that wakes objects, runs their
// messages and coroutines frame by frame, destroys objects and loads scenes. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Player
	{
		/// <summary>
		/// Every frame advances time by exactly this amount whatever the wall clock does, unlike
		/// Unity, where deltaTime follows the real length of the frame.
		/// </summary>
		public const float FrameTime = 1f / 60f;

		// Where Resources/ is looked up and where Application.persistentDataPath points.
		public static string GameFolder = ".";
		public static string PersistentDataPath = ".";
		public static bool QuitRequested;
		// Builds the named scene; called at the end of the frame that asked for it.
		public static Action<string> SceneLoader;
		public static int Exceptions;

		internal static bool Loading;
		internal static string SceneRequested;
		internal static List<Transform> Roots = new List<Transform>();
		internal static List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		static List<Object> PendingDestroy = new List<Object>();
		static List<Routine> Coroutines = new List<Routine>();
		static Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();

		class Routine
		{
			public MonoBehaviour Owner;
			public IEnumerator Body;
			public int ResumeFrame;
			public float ResumeTime;
		}

		public static IEnumerable<Transform> RootObjects
		{
			get { return Roots.ToArray(); }
		}

		public static void Reset(string GameFolderPath, string DataPath)
		{
			foreach (Transform T in Roots.ToArray())
			{
				DestroyImmediate(T.gameObject);
			}
			Roots.Clear();
			Behaviours.Clear();
			PendingDestroy.Clear();
			Coroutines.Clear();
			GameFolder = GameFolderPath;
			PersistentDataPath = DataPath;
			QuitRequested = false;
			SceneRequested = null;
			Exceptions = 0;
			Time.Reset();
			Screen.fullScreen = false;
			Input.Reset();
			AudioSource.Playing.Clear();
			Resources.Index = null;
			DG.Tweening.DOTween.Active.Clear();
			TouchScript.TouchManager.Reset();
		}

		// Objects made between BeginLoad and EndLoad are woken together at EndLoad, once the scene
		// has set their fields, as the engine does when it loads a scene.
		public static void BeginLoad()
		{
			Loading = true;
		}

		public static void EndLoad()
		{
			Loading = false;
			foreach (Transform T in Roots.ToArray())
			{
				RefreshTree(T);
			}
		}

		public static void Frame()
		{
			Time.Step();
			Input.Step();
			TouchScript.TouchManager.Dispatch();
			foreach (MonoBehaviour M in Behaviours.ToArray())
			{
				if (!M.Dead && M.Awoken && !M.Started && M.isActiveAndEnabled)
				{
					M.Started = true;
					Call(M, "Start");
				}
			}
			// Start and Update are the only per-frame messages sent here; unlike Unity,
			// FixedUpdate and LateUpdate are never called.
			foreach (MonoBehaviour M in Behaviours.ToArray())
			{
				if (!M.Dead && M.Started && M.isActiveAndEnabled)
				{
					Call(M, "Update");
				}
			}
			DG.Tweening.DOTween.Step(Time.deltaTime);
			foreach (Routine R in Coroutines.ToArray())
			{
				if (R.Owner.Dead || !R.Owner.gameObject.activeInHierarchy)
				{
					Coroutines.Remove(R);
				}
				else if (Time.frameCount >= R.ResumeFrame && Time.time >= R.ResumeTime && !Advance(R))
				{
					Coroutines.Remove(R);
				}
			}
			AudioSource.Step(Time.unscaledDeltaTime);
			foreach (MonoBehaviour M in Behaviours.ToArray())
			{
				Camera C = M.Dead ? null : M.GetComponent<Camera>();
				if (C != null && C.isActiveAndEnabled && M.isActiveAndEnabled)
				{
					Call(M, "OnPostRender");
				}
			}
			foreach (Object O in PendingDestroy.ToArray())
			{
				DestroyImmediate(O);
			}
			PendingDestroy.Clear();
			Behaviours.RemoveAll(M => M.Dead);
			if (SceneRequested != null)
			{
				string Name = SceneRequested;
				SceneRequested = null;
				foreach (Transform T in Roots.ToArray())
				{
					if (!T.gameObject.Persistent)
					{
						DestroyImmediate(T.gameObject);
					}
				}
				Behaviours.RemoveAll(M => M.Dead);
				SceneLoader(Name);
			}
		}

		internal static void Call(MonoBehaviour M, string Message)
		{
			string Key = M.GetType().FullName + ":" + Message;
			MethodInfo Method;
			if (!Methods.TryGetValue(Key, out Method))
			{
				for (Type T = M.GetType(); Method == null && T != typeof(MonoBehaviour); T = T.BaseType)
				{
					Method = T.GetMethod(Message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				Methods[Key] = Method;
			}
			if (Method != null)
			{
				try
				{
					Method.Invoke(M, null);
				}
				catch (TargetInvocationException E)
				{
					Report(E.InnerException);
				}
			}
		}

		public static void Report(Exception E)
		{
			Exceptions++;
			Console.Error.WriteLine("Exception: " + E);
		}

		internal static void Wake(MonoBehaviour M)
		{
			M.Awoken = true;
			Call(M, "Awake");
			if (!M.Dead && M.enabled && M.gameObject.activeInHierarchy)
			{
				Call(M, "OnEnable");
			}
		}

		internal static void Refresh(GameObject G)
		{
			if (!Loading)
			{
				RefreshTree(G.transform);
			}
		}

		static void RefreshTree(Transform T)
		{
			GameObject G = T.gameObject;
			if (G.Dead)
			{
				return;
			}
			bool Now = G.activeInHierarchy;
			if (Now && !G.WasActive)
			{
				G.WasActive = true;
				foreach (Component C in G.Components.ToArray())
				{
					MonoBehaviour M = C as MonoBehaviour;
					if (M == null || M.Dead)
					{
						continue;
					}
					if (!G.activeInHierarchy)
					{
						break;
					}
					if (!M.Awoken)
					{
						Wake(M);
					}
					else if (M.enabled)
					{
						Call(M, "OnEnable");
					}
				}
			}
			else if (!Now && G.WasActive)
			{
				G.WasActive = false;
				foreach (Component C in G.Components.ToArray())
				{
					MonoBehaviour M = C as MonoBehaviour;
					if (M != null && !M.Dead && M.Awoken && M.enabled)
					{
						Call(M, "OnDisable");
					}
				}
			}
			foreach (Transform Child in T.Children.ToArray())
			{
				RefreshTree(Child);
			}
		}

		internal static void EnabledChanged(Behaviour B)
		{
			MonoBehaviour M = B as MonoBehaviour;
			if (M != null && M.Awoken && M.gameObject.WasActive)
			{
				Call(M, M.enabled ? "OnEnable" : "OnDisable");
			}
		}

		internal static void SetParent(Transform Child, Transform P)
		{
			for (Transform A = P; A != null; A = A.Parent)
			{
				if (A == Child)
				{
					return;
				}
			}
			if (Child.Parent != null)
			{
				Child.Parent.Children.Remove(Child);
			}
			else
			{
				Roots.Remove(Child);
			}
			Child.Parent = P;
			if (P != null)
			{
				P.Children.Add(Child);
			}
			else
			{
				Roots.Add(Child);
			}
			Refresh(Child.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour Owner, IEnumerator Body)
		{
			Routine R = new Routine();
			R.Owner = Owner;
			R.Body = Body;
			if (Advance(R))
			{
				Coroutines.Add(R);
			}
			return new Coroutine();
		}

		// A number or null waits one frame, WaitForSeconds waits scaled time.
		static bool Advance(Routine R)
		{
			try
			{
				if (!R.Body.MoveNext())
				{
					return false;
				}
			}
			catch (Exception E)
			{
				Report(E);
				return false;
			}
			// Only WaitForSeconds is honoured: any other yielded value, including a Coroutine,
			// resumes on the next frame, whereas Unity waits for a yielded Coroutine to finish
			// before resuming.
			WaitForSeconds W = R.Body.Current as WaitForSeconds;
			R.ResumeFrame = Time.frameCount + 1;
			R.ResumeTime = W != null ? Time.time + W.Seconds : 0f;
			return true;
		}

		internal static void Destroy(Object O)
		{
			if (O != null && !PendingDestroy.Contains(O))
			{
				PendingDestroy.Add(O);
			}
		}

		internal static void DestroyImmediate(Object O)
		{
			if (ReferenceEquals(O, null) || O.Dead)
			{
				return;
			}
			GameObject G = O as GameObject;
			Component C = O as Component;
			if (G != null)
			{
				Transform T = G.transform;
				DestroyTree(T);
				if (T.Parent != null)
				{
					T.Parent.Children.Remove(T);
				}
				else
				{
					Roots.Remove(T);
				}
			}
			else if (C != null)
			{
				MonoBehaviour M = C as MonoBehaviour;
				if (M != null && M.Awoken && M.enabled && M.gameObject.WasActive)
				{
					Call(M, "OnDisable");
				}
				C.gameObject.Components.Remove(C);
				C.Dead = true;
			}
			else
			{
				O.Dead = true;
			}
		}

		/// <summary>
		/// No OnDestroy message is sent to the destroyed behaviours, unlike Unity, which calls
		/// OnDestroy on each of them.
		/// </summary>
		static void DestroyTree(Transform T)
		{
			GameObject G = T.gameObject;
			foreach (Component C in G.Components.ToArray())
			{
				MonoBehaviour M = C as MonoBehaviour;
				if (M != null && M.Awoken && M.enabled && G.WasActive)
				{
					Call(M, "OnDisable");
				}
			}
			foreach (Transform Child in T.Children.ToArray())
			{
				DestroyTree(Child);
			}
			foreach (Component C in G.Components)
			{
				C.Dead = true;
			}
			G.WasActive = false;
			G.Dead = true;
		}

		// Clones a GameObject with its children and components. Fields the engine would save are
		// copied, and references into the original tree are pointed at the matching clone.
		internal static T Instantiate<T>(T Original) where T : Object
		{
			GameObject Source = Original as GameObject ?? ((Component)(Object)Original).gameObject;
			Dictionary<Object, Object> Map = new Dictionary<Object, Object>();
			bool WasLoading = Loading;
			Loading = true;
			GameObject Copy = CloneTree(Source, null, Map);
			foreach (KeyValuePair<Object, Object> Pair in Map)
			{
				if (Pair.Key is Component)
				{
					CopyFields(Pair.Key, Pair.Value, Map);
				}
			}
			Loading = WasLoading;
			Copy.name = Source.name + "(Clone)";
			Refresh(Copy);
			return (T)(Original is GameObject ? Copy : Map[Original]);
		}

		static GameObject CloneTree(GameObject Source, GameObject Parent, Dictionary<Object, Object> Map)
		{
			GameObject G = new GameObject(Source.name);
			G.ActiveSelf = Source.ActiveSelf;
			G.layer = Source.layer;
			Map[Source] = G;
			Map[Source.transform] = G.transform;
			if (Parent != null)
			{
				Roots.Remove(G.transform);
				G.transform.Parent = Parent.transform;
				Parent.transform.Children.Add(G.transform);
			}
			foreach (Component C in Source.Components)
			{
				if (!(C is Transform) && !C.Dead)
				{
					Component NewC = (Component)Activator.CreateInstance(C.GetType(), true);
					G.Attach(NewC);
					Map[C] = NewC;
				}
			}
			foreach (Transform Child in Source.transform.Children)
			{
				CloneTree(Child.gameObject, G, Map);
			}
			return G;
		}

		static void CopyFields(Object From, Object To, Dictionary<Object, Object> Map)
		{
			for (Type T = From.GetType(); T != typeof(Object); T = T.BaseType)
			{
				bool EngineType = T.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo F in T.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (F.IsNotSerialized || (!EngineType && (F.IsInitOnly || (!F.IsPublic && F.GetCustomAttribute<SerializeField>() == null))))
					{
						continue;
					}
					F.SetValue(To, Remap(F.GetValue(From), Map));
				}
			}
		}

		static object Remap(object V, Dictionary<Object, Object> Map)
		{
			Object O = V as Object;
			Object Mapped;
			if (O != null && Map.TryGetValue(O, out Mapped))
			{
				return Mapped;
			}
			// A UnityEvent field gets a fresh, empty event, so the clone keeps none of the
			// original's listeners; Unity copies the listeners set in the Inspector.
			if (V is UnityEngine.Events.UnityEventBase)
			{
				return Activator.CreateInstance(V.GetType());
			}
			Array A = V as Array;
			if (A != null && typeof(Object).IsAssignableFrom(A.GetType().GetElementType()))
			{
				Array Copy = Array.CreateInstance(A.GetType().GetElementType(), A.Length);
				for (int i = 0; i < A.Length; i++)
				{
					Copy.SetValue(Remap(A.GetValue(i), Map), i);
				}
				return Copy;
			}
			// Any other value is shared by reference, so a List or a serializable class instance
			// is the same object in both copies, while Unity gives the clone its own copy.
			return V;
		}
	}
}
