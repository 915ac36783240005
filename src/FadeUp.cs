/*
 * On wake, makes the attached Image transparent, then fades it linearly to opaque white over two
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FadeUp : MonoBehaviour
{
	protected Image MyImage;
	protected const float FadeInDuration = 2f;

	void Awake()
	{
		MyImage = GetComponent<Image>();
		MyImage.color = new Color(1f, 1f, 1f, 0f);
		MyImage.DOColor(Color.white, FadeInDuration).SetEase(Ease.Linear);
	}

}
