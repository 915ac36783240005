using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Drives the EMTransition and RawImage on the same GameObject for background fades, and
/// coordinates ImageManager and BlurManager with the same duration.
/// </summary>
public class TransitionManager : MonoBehaviour 
{
	protected static TransitionManager tmInstance;
	protected RawImage Img;
	protected EMTransition Transition;
	protected float PendingDuration;
	protected Texture2D CurrentBackground;

	public static TransitionManager Instance 
	{ 
		get 
		{
			return tmInstance;
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		tmInstance = this;
		Img = GetComponent<RawImage>();
		Transition = GetComponent<EMTransition>();
	}

	/// <summary>
	/// Gets the pending duration.  It should be set when you setup the transition.
	/// </summary>
	/// <returns>Duration</returns>
	public float GetPendingDuration()
	{
		return PendingDuration;
	}
		
	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear()
	{
		Img.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}

	/// <summary>
	/// Setup the transition.
	/// </summary>
	/// <param name="T">Texture</param>
	public void SetupTransition(Texture2D T)
	{
		Transition.SetGradationTexture(T);

		Debug.Log("PendingDuration:" + PendingDuration);
		Transition.duration = PendingDuration;
	}

	/// <summary>
	/// Setup the transition with a specific speed.
	/// </summary>
	/// <param name="T">Texture</param>
	/// <param name="Duration">Duration</param>
	public void SetupTransition(Texture2D T, float Duration)
	{
		// A null texture keeps the current gradation texture and only changes the duration.
		if (T != null)
		{
			Transition.SetGradationTexture(T);
		}
		PendingDuration = Duration;
		Transition.duration = PendingDuration;
	}

	/// <summary>
	/// Sets the current background image to be used after the transition back
	/// </summary>
	/// <param name="T">Texture</param>
	public void SetCurrentBackground(Texture2D T)
	{
		Transition.SetTexture(T);
		CurrentBackground = T;
	}

	/// <summary>
	/// Gets the current background image.
	/// </summary>
	/// <returns>Texture2D</returns>
	public Texture2D GetCurrentBackground()
	{
		return CurrentBackground;
	}

	/// <summary>
	/// Instants the background.
	/// </summary>
	/// <param name="Name">Name</param>
	/// <param name="T">Texture</param>
	public void InstantBackground(string Name, Texture2D T)
	{
		CurrentBackground = T;
		Transition.SetTexture(T);
		// FlipAnimationCurve is only called when the flip state changes, so the curve direction
		// stays in step with the flip flag.
		if (Transition.flip)
		{
			Transition.FlipAnimationCurve();
		}
		Transition.flip = false;
		Clear();
	}

	/// <summary>
	/// Fades the in background.
	/// </summary>
	/// <param name="Name">Name</param>
	/// <param name="T">Texture</param>
	/// <param name="OnComplete">On complete.</param>
	public void FadeInBackground(string Name, Texture2D T, TweenCallback OnComplete)
	{
		Img.color = Color.white;

		CurrentBackground = T;
		Transition.SetTexture(T);

		if (Transition.flip)
		{
			Transition.FlipAnimationCurve();
		}

		Transition.flip = false;
		Transition.Play();
		// ImageManager and BlurManager are given the same PendingDuration so all three fades
		// finish together.
		ImageManager.Instance.FadeInBackground(Name, PendingDuration, OnComplete);
		BlurManager.Instance.FadeIn(PendingDuration);
	}

	/// <summary>
	/// Fades the out background.
	/// </summary>
	/// <param name="OnComplete">On complete.</param>
	public void FadeOutBackground(TweenCallback OnComplete)
	{
		Img.color = Color.white;
		Transition.Play();
		if (!Transition.flip)
		{
			Transition.FlipAnimationCurve();
		}
		Transition.flip = true;
		// The listener removes every listener after it runs, including any added elsewhere, and
		// clears CurrentBackground only once the fade-out completes.
		Transition.onTransitionComplete.AddListener(() => 
			{
				OnComplete();
				Transition.onTransitionComplete.RemoveAllListeners();
				CurrentBackground = null;
			});

		// ImageManager.RemoveBackground runs a frame later so the transition has time to reset
		// first.
		StartCoroutine(WaitThenRemoveBackground());
	}

	/// <summary>
	/// Waits a frame, then removes the background.  Gives transition time to reset.
	/// </summary>
	/// <returns>The then remove background.</returns>
	IEnumerator WaitThenRemoveBackground()
	{
		yield return 1; // Wait until this is over...
		ImageManager.Instance.RemoveBackground();
	}

}
