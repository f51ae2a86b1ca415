/*
 * Each tween step lerps between from and to and pushes the result through the container's
 * UpdateAlpha, which re-tints every DepthAdjustment below it; an object without a container is
 * left untouched and reads as alpha 1.
 */
using UnityEngine;

// Tweens the alpha of the SpineDepthContainer on the object (the Spine characters of a scene fade with its panel).
public class TweenAlphaSpine : UITweener {
    public float from = 1f;
    public float to = 1f;

    SpineDepthContainer _container;

    SpineDepthContainer container {
        get {
            if (_container == null) _container = GetComponent<SpineDepthContainer>();
            return _container;
        }
    }

    public float value {
        get { return container != null ? container.alpha : 1f; }
        set {
            if (container != null) {
                container.alpha = value;
                container.UpdateAlpha();
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlphaSpine Begin(GameObject go, float duration, float alpha) {
        TweenAlphaSpine comp = UITweener.Begin<TweenAlphaSpine>(go, duration);
        // The tween starts from the container's current alpha, so a fade begun midway does not
        // jump: at alpha 0.4, Begin(go, 1f, 0f) runs from 0.4 to 0.
        comp.from = comp.value;
        comp.to = alpha;
        comp.EndIfInstant();
        return comp;
    }
}
