/*
 * Letterboxes or pillarboxes the camera to a fixed 16:9 aspect ratio once, on Awake, by shrinking
 * its viewport rect.
 */
using UnityEngine;

public class CameraAspect : MonoBehaviour {
 
    private Camera Cam;
    float newAspectRatio = 1.7777778f;
 
    void Awake() {
        Cam = GetComponent<Camera>();
        float Scale = newAspectRatio / Cam.aspect;
        // On a 4:3 screen (aspect 1.333), Scale is 1.333, so the view becomes 0.75 high and starts
        // at y 0.125; a wider screen gives Scale below 1 and a narrowed, centered width instead.
        if(Scale < 1) {
            Cam.rect = new Rect( (1-Scale)/2, 0, Scale, 1 );
        }
        else {
            Scale = 1/Scale;
            Cam.rect = new Rect( 0, (1-Scale)/2, 1, Scale );
        }
    }
}
