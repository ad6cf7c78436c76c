using UnityEngine;

/// <summary>
/// Hit circle that grows to 75 times its size over one second while fading out in 0.75s, then parks
/// itself for reuse.
/// </summary>
public class CircleOfDeath : MonoBehaviour
{
    private Transform myTransform;
    private SpriteRenderer mySR;

    private void OnEnable()
    {
		// Clears tweens left from a previous use, since the same object is enabled again each
		// time.
		LeanTween.cancel(gameObject);


        mySR = GetComponent<SpriteRenderer>();
        myTransform = transform;

        myTransform.localScale = Vector3.one;
        mySR.color = new Color(1, 0, 0, 0.7f);
		LeanTween.scale(gameObject, 75 * Vector3.one, 1).setEase(LeanTweenType.easeOutCubic).setOnComplete(Die);
        LeanTween.color(gameObject, new Color(1, 0, 0, 0), 0.75f).setEase(LeanTweenType.easeOutCubic);
    }

    // when the circle dies, we're actually just hiding it and putting it at a point so it doesn't collide with anything, so we can reuse it the next time a big flap happens instead of spawning a new one on heap. basically object pooling.
    private void Die() {
        myTransform.position = new Vector3(0, 8, 1);
        gameObject.SetActive(false);
    }
}
