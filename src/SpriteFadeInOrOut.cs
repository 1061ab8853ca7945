/*
 * Each time the object is enabled, fades its sprite in from transparent, or, with flipFlop set,
 * out from opaque after fadeOutDelay. Both coroutines change the alpha of a cached colour by
 * alphaAdjustAmount per second and write that colour to the renderer every frame.
 */
using UnityEngine;

public class SpriteFadeInOrOut : MonoBehaviour {
    public float fadeOutDelay;
    public float alphaAdjustAmount = 1f;

    public bool flipFlop;

    private SpriteRenderer imageSR;
    private Color adjustedAlpha;
  
    void Awake () {
        imageSR = gameObject.GetComponent<SpriteRenderer>();

        if (imageSR == null) {
            Debug.LogErrorFormat("No SpriteRenderer on FadInSprite {0}", gameObject.name);
            return;
        }

        // Keeps the sprite's RGB, so the fades change only alpha.
        adjustedAlpha = imageSR.color;
    }

    /// <summary>
    /// Awake has cached the renderer, so the first enable fades too.
    /// </summary>
    void OnEnable () {
        if (imageSR == null) return;

        if (flipFlop) {
            adjustedAlpha.a = 1f;
            StartCoroutine(fadeSpriteOut());
        } else {
            adjustedAlpha.a = 0f;
            StartCoroutine(fadeSpriteIn());
        }
    }

    private System.Collections.IEnumerator fadeSpriteIn() {
        while (adjustedAlpha.a < 1f) {
            // With an amount of 1 the fade takes about one second, and at 60 fps each frame adds
            // about 0.017.
            adjustedAlpha.a += alphaAdjustAmount * Time.deltaTime;
            imageSR.color = adjustedAlpha;
            yield return null;
        }
        // Clamps the last step's overshoot, for example 1.01 back to 1.
        adjustedAlpha.a = 1;
        imageSR.color = adjustedAlpha;
    }

    private System.Collections.IEnumerator fadeSpriteOut() {
        yield return new WaitForSeconds(fadeOutDelay);
        while (adjustedAlpha.a > 0) {
            adjustedAlpha.a -= alphaAdjustAmount * Time.deltaTime;
            imageSR.color = adjustedAlpha;
            yield return null;
        }
        adjustedAlpha.a = 0;
        imageSR.color = adjustedAlpha;
    }
}
