/*
 * Unity component that publishes itself as the static Instance on Awake and disables the
 * BlurOptimized image effect on the same GameObject; FadeIn and Update have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class BlurManager : MonoBehaviour {

    protected static BlurManager bmInstance;
    public static BlurManager Instance { get { return bmInstance; } }

    protected BlurOptimized MyBlur;

    protected bool bFading;
    protected float FadeTime;
    protected float FadeDuration;

    void Awake () {
        // If several instances exist, the last one to run Awake becomes Instance.
        bmInstance = this;
        MyBlur = GetComponent<BlurOptimized>();
        MyBlur.enabled = false;
    }

    public void FadeIn(float Dur) {

    }

    // Update is called once per frame
    void Update () {

    }

}
