// Stand-in for DOTween (DG.Tweening), written from this project's calls: each tween captures its
// start value on its first step, is advanced every frame in scaled time with its ease, and calls
// OnComplete once when it ends. Complete() jumps to the end with callbacks, Complete(false) without.
using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening.Core;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Unset, Linear, OutQuad, InOutQuad, InOutSine, InOutExpo, InOutCirc, InOutCubic, InOutQuart, InOutQuint
	}

	public abstract class Tween
	{
		internal float Duration;
		internal float Elapsed;
		internal Ease EaseType = Ease.OutQuad;
		internal TweenCallback Completed;
		internal bool Done;
		internal Func<Action<float>> Startup;
		Action<float> Apply;

		internal void Advance(float DeltaTime)
		{
			Elapsed += DeltaTime;
			float P = Duration <= 0 ? 1f : Math.Min(1f, Elapsed / Duration);
			Show(Evaluate(EaseType, P));
			if (P >= 1f)
			{
				Finish(true);
			}
		}

		internal void Complete(bool WithCallbacks)
		{
			if (!Done)
			{
				Show(1f);
				Finish(WithCallbacks);
			}
		}

		void Show(float P)
		{
			if (Apply == null)
			{
				Apply = Startup();
			}
			Apply(P);
		}

		void Finish(bool WithCallbacks)
		{
			Done = true;
			DOTween.Active.Remove(this);
			if (WithCallbacks && Completed != null)
			{
				try
				{
					Completed();
				}
				catch (Exception E)
				{
					Player.Report(E);
				}
			}
		}

		static float Evaluate(Ease E, float P)
		{
			switch (E)
			{
				case Ease.Linear:
					return P;
				case Ease.InOutQuad:
					return P < 0.5f ? 2 * P * P : 1 - (float)Math.Pow(-2 * P + 2, 2) / 2;
				case Ease.InOutSine:
					return -((float)Math.Cos(Math.PI * P) - 1) / 2;
				case Ease.InOutCubic:
					return P < 0.5f ? 4 * P * P * P : 1 - (float)Math.Pow(-2 * P + 2, 3) / 2;
				case Ease.InOutQuart:
					return P < 0.5f ? 8 * (float)Math.Pow(P, 4) : 1 - (float)Math.Pow(-2 * P + 2, 4) / 2;
				case Ease.InOutQuint:
					return P < 0.5f ? 16 * (float)Math.Pow(P, 5) : 1 - (float)Math.Pow(-2 * P + 2, 5) / 2;
				case Ease.InOutExpo:
					return P <= 0 ? 0 : P >= 1 ? 1 : P < 0.5f ? (float)Math.Pow(2, 20 * P - 10) / 2 : (2 - (float)Math.Pow(2, -20 * P + 10)) / 2;
				case Ease.InOutCirc:
					return P < 0.5f ? (1 - (float)Math.Sqrt(1 - 4 * P * P)) / 2 : ((float)Math.Sqrt(1 - Math.Pow(-2 * P + 2, 2)) + 1) / 2;
			}
			return 1 - (1 - P) * (1 - P);
		}
	}

	public sealed class Tweener : Tween
	{
	}

	public static class DOTween
	{
		internal static List<Tween> Active = new List<Tween>();

		public static Tweener To(DOGetter<float> Getter, DOSetter<float> Setter, float EndValue, float Duration)
		{
			return Add(Duration, () =>
			{
				float Start = Getter();
				return P => Setter(Start + (EndValue - Start) * P);
			});
		}

		// Startup reads the start value and returns what shows eased progress 0..1.
		internal static Tweener Add(float Duration, Func<Action<float>> Startup)
		{
			Tweener T = new Tweener();
			T.Duration = Duration;
			T.Startup = Startup;
			Active.Add(T);
			return T;
		}

		internal static void Step(float DeltaTime)
		{
			foreach (Tween T in Active.ToArray())
			{
				if (!T.Done)
				{
					T.Advance(DeltaTime);
				}
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.EaseType = ease;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.Completed = action;
			return t;
		}
	}

	// As in DOTween, completing a null tween logs a warning and does nothing.
	public static class TweenExtensions
	{
		public static void Complete(this Tween t)
		{
			Complete(t, true);
		}

		public static void Complete(this Tween t, bool withCallbacks)
		{
			if (t == null)
			{
				Debug.LogWarning("DOTween: Complete was called on a null tween");
				return;
			}
			t.Complete(withCallbacks);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOColor(this Image target, Color endValue, float duration)
		{
			return DOTween.Add(duration, () => { Color S = target.color; return P => target.color = Color.Lerp(S, endValue, P); });
		}

		public static Tweener DOColor(this Text target, Color endValue, float duration)
		{
			return DOTween.Add(duration, () => { Color S = target.color; return P => target.color = Color.Lerp(S, endValue, P); });
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return DOTween.Add(duration, () => { Color S = target.color; return P => target.color = Color.Lerp(S, endValue, P); });
		}

		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			return DOTween.Add(duration, () => { float S = target.volume; return P => target.volume = S + (endValue - S) * P; });
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
		{
			return DOTween.Add(duration, () => { Vector2 S = target.anchoredPosition; return P => target.anchoredPosition = S + (endValue - S) * P; });
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Add(duration, () => { Vector3 S = target.localScale; return P => target.localScale = S + (endValue - S) * P; });
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Add(duration, () => { Vector3 S = target.localRotation.eulerAngles; return P => target.localRotation = Quaternion.Euler(S + (endValue - S) * P); });
		}

		// A shake swings around the start point with falling strength and ends back on it.
		public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, Vector2 strength, int vibrato, float randomness, bool snapping)
		{
			return DOTween.Add(duration, () => { Vector2 S = target.anchoredPosition; return P => target.anchoredPosition = S + Shake(strength, vibrato, P); }).SetEase(Ease.Linear);
		}

		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool snapping)
		{
			return DOTween.Add(duration, () => { Vector3 S = target.localPosition; return P => target.localPosition = S + (Vector3)Shake(strength, vibrato, P); }).SetEase(Ease.Linear);
		}

		/// <summary>
		/// The randomness and snapping arguments are ignored in this stub, which swings along a
		/// fixed sine and cosine path that shrinks linearly to the start point. DOTween varies the
		/// shake direction randomly, with randomness as the cap on that variation.
		/// </summary>
		static Vector2 Shake(Vector2 Strength, int Vibrato, float P)
		{
			double Angle = 2 * Math.PI * Math.Max(1, Vibrato) * P;
			return new Vector2(Strength.x * (float)Math.Sin(Angle), Strength.y * (float)Math.Cos(Angle)) * (P >= 1 ? 0 : 1 - P);
		}

		// Types the end text in over the duration. Rich-text tags take no time and are always kept;
		// text the label already shows at the start stays shown.
		public static Tweener DOText(this Text target, string endValue, float duration)
		{
			return DOTween.Add(duration, () =>
			{
				string Shown = Visible(target.text, int.MaxValue);
				string All = Visible(endValue, int.MaxValue);
				int From = 0;
				while (From < Shown.Length && From < All.Length && Shown[From] == All[From])
				{
					From++;
				}
				return P => target.text = Visible(endValue, From + (int)Math.Round((All.Length - From) * P), true);
			}).SetEase(Ease.Linear);
		}

		static string Visible(string Text, int Count, bool KeepTags = false)
		{
			StringBuilder B = new StringBuilder();
			for (int i = 0; i < Text.Length; i++)
			{
				int Close = Text[i] == '<' ? Text.IndexOf('>', i) : -1;
				if (Close > 0)
				{
					if (KeepTags)
					{
						B.Append(Text, i, Close - i + 1);
					}
					i = Close;
				}
				else if (Count > 0)
				{
					B.Append(Text[i]);
					Count--;
				}
			}
			return B.ToString();
		}
	}
}
