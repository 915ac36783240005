// Stand-in for the EMTransition asset: a mask wipe of the RawImage on its object over `duration`
// seconds of scaled time, run backwards while its animation curve is flipped, then
// onTransitionComplete. Progress is the share of the new texture wiped in; nothing is drawn.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EMTransition : MonoBehaviour
{
	public bool flip;
	public float duration = 1f;
	public UnityEvent onTransitionComplete = new UnityEvent();
	public Texture2D Gradation { get; private set; }
	public float Progress { get; private set; }
	bool CurveFlipped;
	bool Playing;
	float Elapsed;

	public void FlipAnimationCurve()
	{
		CurveFlipped = !CurveFlipped;
	}

	public void SetGradationTexture(Texture2D tex)
	{
		Gradation = tex;
	}

	public void SetTexture(Texture2D tex)
	{
		GetComponent<RawImage>().texture = tex;
	}

	public void Play()
	{
		Elapsed = 0;
		Playing = true;
	}

	void Update()
	{
		if (Playing)
		{
			Elapsed += Time.deltaTime;
			float P = duration <= 0 ? 1 : Mathf.Max(0, 1 - Elapsed / duration);
			Progress = CurveFlipped ? P : 1 - P;
			if (Elapsed >= duration)
			{
				Playing = false;
				onTransitionComplete.Invoke();
			}
		}
	}
}
