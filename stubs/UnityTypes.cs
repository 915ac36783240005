// Stand-in for the Unity engine's value types and static services (vectors, colours, Time, Input,
// Application, Screen, Debug), with only the members this project calls. Input and the
// screen size are set by the host.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero
		{
			get { return new Vector2(0, 0); }
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y); }
		}

		public static Vector2 operator -(Vector2 A, Vector2 B)
		{
			return new Vector2(A.x - B.x, A.y - B.y);
		}

		public static Vector2 operator +(Vector2 A, Vector2 B)
		{
			return new Vector2(A.x + B.x, A.y + B.y);
		}

		public static Vector2 operator *(Vector2 A, float F)
		{
			return new Vector2(A.x * F, A.y * F);
		}

		public static implicit operator Vector3(Vector2 V)
		{
			return new Vector3(V.x, V.y, 0);
		}

		public static implicit operator Vector2(Vector3 V)
		{
			return new Vector2(V.x, V.y);
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ")";
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one
		{
			get { return new Vector3(1, 1, 1); }
		}

		public static Vector3 operator +(Vector3 A, Vector3 B)
		{
			return new Vector3(A.x + B.x, A.y + B.y, A.z + B.z);
		}

		public static Vector3 operator -(Vector3 A, Vector3 B)
		{
			return new Vector3(A.x - B.x, A.y - B.y, A.z - B.z);
		}

		public static Vector3 operator *(Vector3 A, float F)
		{
			return new Vector3(A.x * F, A.y * F, A.z * F);
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Quaternion
	{
		Vector3 Euler_;

		/// <summary>
		/// The angles are stored as given, not normalized into 0..360 as Unity's eulerAngles
		/// returns them.
		/// </summary>
		public static Quaternion Euler(Vector3 euler)
		{
			Quaternion Q = new Quaternion();
			Q.Euler_ = euler;
			return Q;
		}

		public Vector3 eulerAngles
		{
			get { return Euler_; }
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white
		{
			get { return new Color(1, 1, 1, 1); }
		}

		public static Color clear
		{
			get { return new Color(0, 0, 0, 0); }
		}

		public static Color yellow
		{
			get { return new Color(1, 0.92156863f, 0.015686275f, 1); }
		}

		public static Color Lerp(Color A, Color B, float T)
		{
			return new Color(A.r + (B.r - A.r) * T, A.g + (B.g - A.g) * T, A.b + (B.b - A.b) * T, A.a + (B.a - A.a) * T);
		}

		public override string ToString()
		{
			return "(" + r + ", " + g + ", " + b + ", " + a + ")";
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public override string ToString()
		{
			return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")";
		}
	}

	public static class Mathf
	{
		public static float Abs(float F)
		{
			return Math.Abs(F);
		}

		public static float Max(float A, float B)
		{
			return Math.Max(A, B);
		}

		public static int Max(int A, int B)
		{
			return Math.Max(A, B);
		}

		public static int Min(int A, int B)
		{
			return Math.Min(A, B);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeScale { get; set; }
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			deltaTime = 0;
			unscaledDeltaTime = 0;
			time = 0;
			timeScale = 1;
			frameCount = 0;
		}

		internal static void Step()
		{
			unscaledDeltaTime = Player.FrameTime;
			deltaTime = Player.FrameTime * timeScale;
			time += deltaTime;
			frameCount++;
		}
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Clear, Return, Pause, Escape, Space, Break, Print, Insert, Delete, Home, End, PageUp, PageDown,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, LeftWindows, RightWindows
	}

	// A key the host presses is down in the next frame and up in the frame after; an axis the host
	// moves holds its value for one frame.
	public static class Input
	{
		static HashSet<KeyCode> Down = new HashSet<KeyCode>();
		static HashSet<KeyCode> Up = new HashSet<KeyCode>();
		static HashSet<KeyCode> NextDown = new HashSet<KeyCode>();
		static Dictionary<string, float> Axes = new Dictionary<string, float>();
		static Dictionary<string, float> NextAxes = new Dictionary<string, float>();

		public static bool GetKeyDown(KeyCode Key)
		{
			return Down.Contains(Key);
		}

		public static bool GetKeyUp(KeyCode Key)
		{
			return Up.Contains(Key);
		}

		public static float GetAxis(string AxisName)
		{
			float V;
			return Axes.TryGetValue(AxisName, out V) ? V : 0f;
		}

		public static void PressKey(KeyCode Key)
		{
			NextDown.Add(Key);
		}

		public static void MoveAxis(string AxisName, float Value)
		{
			NextAxes[AxisName] = Value;
		}

		internal static void Reset()
		{
			Down.Clear();
			Up.Clear();
			NextDown.Clear();
			Axes.Clear();
			NextAxes.Clear();
		}

		internal static void Step()
		{
			// An axis value is returned raw for one frame, with none of the smoothing Unity
			// applies to key-driven axes.
			Up = Down;
			Down = NextDown;
			NextDown = new HashSet<KeyCode>();
			Axes = NextAxes;
			NextAxes = new Dictionary<string, float>();
		}
	}

	public class AsyncOperation
	{
		public bool isDone
		{
			// The operation always reports itself as finished with progress 1, even before the
			// scene is built at the end of the frame, while Unity reports progress as the load
			// goes on.
			get { return true; }
		}

		public float progress
		{
			get { return 1f; }
		}
	}

	public class ResourceRequest : AsyncOperation
	{
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }

		public static bool isEditor
		{
			get { return false; }
		}

		public static string persistentDataPath
		{
			get { return Player.PersistentDataPath; }
		}

		public static void Quit()
		{
			Player.QuitRequested = true;
		}

		// The scene is built by the host at the end of the frame.
		public static AsyncOperation LoadLevelAsync(string LevelName)
		{
			Player.SceneRequested = LevelName;
			return new AsyncOperation();
		}
	}

	public enum ScreenOrientation
	{
		Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		// 1280x720 unless the host sets another size.
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;

		public static bool fullScreen { get; set; }
		public static ScreenOrientation orientation { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static int sleepTimeout { get; set; }
	}

	public static class Debug
	{
		public static void Log(object Message)
		{
			Console.Error.WriteLine("Log: " + Message);
		}

		public static void LogWarning(object Message)
		{
			Console.Error.WriteLine("Warning: " + Message);
		}

		public static void LogError(object Message)
		{
			Console.Error.WriteLine("Error: " + Message);
		}

		// Pauses the editor; the player goes on.
		public static void Break()
		{
		}
	}

	public struct LayerMask
	{
		public static int NameToLayer(string LayerName)
		{
			// Only these built-in layer names are known; a layer the project defines gives -1
			// here, while Unity returns its index.
			return Array.IndexOf(new string[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Background" }, LayerName);
		}
	}
}
