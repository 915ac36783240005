/*
 * Fades this object's Image from transparent white to opaque over two seconds, holds for two
 * seconds, fades out over two seconds and then loads LevelToLoad asynchronously, about six seconds
 * in all. Each stage starts from the previous tween's completion callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FadeAndLoad : MonoBehaviour
{
	protected const float FadeInDuration = 2.0f;
	protected const float WaitDuration = 2.0f;
	protected const float FadeOutDuration = 2.0f;

	public string LevelToLoad = null;
	protected Image MyImage = null;

	private void Awake()
	{
		MyImage = GetComponent<Image>();

		MyImage.color = new Color(1, 1, 1, 0);
		MyImage.DOColor(Color.white, FadeInDuration).OnComplete(FadedIn);
	}

	private void FadedIn()
	{
		StartCoroutine(WaitAndFadeOut());
	}

	private IEnumerator WaitAndFadeOut()
	{
		yield return new WaitForSeconds(WaitDuration);

		MyImage.DOColor(new Color(1, 1, 1, 0), FadeOutDuration).OnComplete(LoadLevel);
	}

	private void LoadLevel()
	{
		Application.LoadLevelAsync(LevelToLoad);
	}
}
