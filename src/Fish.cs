/*
 * Swims a fish leftward across the screen with LeanTween and, once it passes 1.5 units beyond the
 * left edge, respawns it past the right edge to swim again. Larger Shark and Whale types take
 * longer, and only the other types wobble in width. Escape makes a fish within 4 units of a point
 * flee away from it.
 */
using UnityEngine;

public class Fish : MonoBehaviour 
{
	public enum FishType
	{
		SmallFish,
		Shark,
		StingRay,
		Whale
	};

	private Transform myTransform;

	private float orgScaX;
	private float leftBorder;

	public FishType fishType;


	// Use this for initialization
	void Start () 
	{
		myTransform = GetComponent<Transform>();
		orgScaX = myTransform.localScale.x;
		leftBorder = Camera.main.ScreenToWorldPoint(Vector3.zero).x;
		SetColor();

		// Duration is the distance to 1.5 units past the left edge divided by 1.75 × x-scale,
		// before the type factor; e.g. 10 units at scale 1 gives about 5.7 s.
		float time = Mathf.Abs(myTransform.position.x - (leftBorder - 1.5f)) / (myTransform.localScale.x * 1.75f);
		// A sting ray doubles its time and, being neither Shark nor Whale, still gets the width
		// wobble below.
		if(fishType == FishType.StingRay)
			time *= 2;
		if(fishType == FishType.Shark)
		{
			time *= 5;
		}
		else if(fishType == FishType.Whale)
		{
			time *= 15;
		}
		else
			LeanTween.scaleX(gameObject, myTransform.localScale.x * 0.85f, time / 100f).setDelay(UnityEngine.Random.Range(0,0.5f)).setLoopPingPong();
		// When the move ends ResetFish respawns the fish at the right edge, so the swim repeats.
		LeanTween.moveX(gameObject, leftBorder - 1.5f, time).setOnComplete(ResetFish);
	}

    public void SetColor()
    {
        // Color.black is (0,0,0,1), so this adds 0.4 × x-scale to the palette colour's alpha only.
        GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[ColorScript.instance.index].fish + Color.black * transform.localScale.x * 0.4f;
    }


	public void Escape(float posX)
	{
		// Fish farther than 4 units ignore the call; a fleeing fish first loses its running tweens
		// and gets its wobbled width back.
		if(Mathf.Abs(myTransform.position.x - posX) < 4)
        {
            LeanTween.cancel(gameObject);
            myTransform.localScale = new Vector3(orgScaX, myTransform.localScale.y, myTransform.localScale.z);

			// A fish right of posX turns 180° on z and flees to the right edge; otherwise it keeps
			// facing left and hurries on. Both moves take half the base time, with no type factor.
			if(myTransform.position.x - posX > 0)
			{
				myTransform.eulerAngles = Vector3.forward * 180;

				float time = Mathf.Abs(myTransform.position.x + (leftBorder - 1.5f)) / (myTransform.localScale.x * 1.75f);

                LeanTween.scaleX(gameObject, myTransform.localScale.x * 0.85f, time / 100f).setDelay(UnityEngine.Random.Range(0f, 0.5f)).setLoopPingPong();
                LeanTween.moveX(gameObject, -leftBorder + 1.5f, time / 2).setOnComplete(ResetFish);
            }
			else
			{
				myTransform.eulerAngles = Vector3.zero;
				float time = Mathf.Abs(myTransform.position.x - (leftBorder - 1.5f)) / (myTransform.localScale.x * 1.75f);

                LeanTween.scaleX(gameObject, myTransform.localScale.x * 0.85f, time / 100f).setDelay(UnityEngine.Random.Range(0f, 0.5f)).setLoopPingPong();
                LeanTween.moveX(gameObject, leftBorder - 1.5f, time / 2).setOnComplete(ResetFish);
            }
		}
	}

	void ResetFish()
	{
		myTransform.eulerAngles = Vector3.zero;
		LeanTween.cancel(gameObject);
		myTransform.localScale = new Vector3(orgScaX, myTransform.localScale.y, myTransform.localScale.z);

		// Respawns 1.5 units past the right screen edge at the same height, then repeats Start's
		// timing so the swim loops.
		myTransform.position = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,0,0)).x + 1.5f, myTransform.position.y, myTransform.position.z);

		float time = Mathf.Abs(myTransform.position.x - (leftBorder - 1.5f)) / (myTransform.localScale.x * 1.75f);
		if(fishType == FishType.StingRay)
			time *= 2;
		if(fishType == FishType.Shark)
		{
			time *= 5;
		}
		else if(fishType == FishType.Whale)
		{
			time *= 15;
		}
		else
			LeanTween.scaleX(gameObject, myTransform.localScale.x * 0.85f, time / 100f).setDelay(UnityEngine.Random.Range(0f, 0.5f)).setLoopPingPong();
		LeanTween.moveX(gameObject, leftBorder - 1.5f, time).setOnComplete(ResetFish);
	}
}
