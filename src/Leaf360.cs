/*
 * Plays an intro animation while the "Game" scene loads in the background. Start fades the logo in
 * and tweens a growing ring, drawn each frame by Update with the LineRenderer as an arc of a
 * 480-step circle centred at y 12. When the arc nearly closes, a one-time burst fires: explosion
 * image, sound and elastic tweens, then FinishOff when the glow tween ends. After 2.5 seconds
 * everything fades out, and the held scene activates once alpha drops below zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Leaf360 : MonoBehaviour {

    public GameObject bribeLixLogo;
	public GameObject explosion;
	public GameObject glow;
	public GameObject snow;

	private CanvasGroup bribeLixLogoGroup;
	private CanvasGroup glowGroup;
	
	/// <summary>
	/// Countdown in seconds; once negative, Update switches to fading out and forces a full circle.
	/// </summary>
	private float timeLeft = 2.5f;
	public float radius = 3f;

    public Color lineColor;

    private bool exploded = false;
    private float alpha;

	AsyncOperation async;
	
	private LineRenderer LineDrawer;
	private float Theta = 0f;
	
	/// <summary>
	/// Fraction of a full turn the ring draws; Start tweens it past 1 so the burst check at 0.99 is
	/// reached.
	/// </summary>
	private float thetaLimit = 0f;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(snow);
		bribeLixLogoGroup = bribeLixLogo.GetComponent<CanvasGroup>();
		glowGroup = glow.GetComponent<CanvasGroup>();

		LeanTween.scale(bribeLixLogo, Vector3.one * 0.8f, 1.75f).setEase(LeanTweenType.easeOutCubic);
		bribeLixLogo.GetComponent<OpenUpScript>().OpenUp();

		LineDrawer = GetComponent<LineRenderer>();

		LeanTween.value(gameObject, thetaLimit, 1.05f, 1.75f).setOnUpdate(
			(float val)=>{
			thetaLimit = val;
		}).setEase(LeanTweenType.easeInOutCubic);

		LeanTween.value(gameObject, radius, 4f, 1.75f).setOnUpdate(
			(float val)=>{
			radius = val;
		}).setEase(LeanTweenType.easeOutCubic);

		if(DataScript.christmas)
		{
			snow.GetComponent<ParticleSystem>().Play();
		}

		StartCoroutine(PreloadGameScene());
	}

    void Update()
    {
		if (timeLeft < 0)
		{
	        // The target lies below zero so alpha actually goes negative, which is the condition
	        // that lets the preloaded scene activate.
	        alpha = Mathf.Lerp(alpha, -0.1f, Time.deltaTime * 3f);

	        if (alpha < 0)
	        {
	            async.allowSceneActivation = true;
	        }

			glowGroup.alpha = Mathf.Lerp (glowGroup.alpha, -.1f, Time.deltaTime * 3f);
		}
		else
		{
			alpha = Mathf.Lerp (alpha, 1.1f, Time.deltaTime * 2f);
			if(exploded)
			{
				glowGroup.alpha = Mathf.Lerp (glowGroup.alpha, 1f, Time.deltaTime * 5f);
			}

		}

		timeLeft -= Time.deltaTime;
        bribeLixLogoGroup.alpha = alpha;

        // reset Theta
        Theta = 0f;
		if(timeLeft < 0)
		{
			thetaLimit = 1;
		}
		// For example, 0.5 gives limit 240 and 241 vertices, a half circle; each vertex advances
		// one step first, so drawing starts one step past angle 0.
		int limit = Mathf.RoundToInt(thetaLimit * 480f);
        LineDrawer.SetVertexCount(limit + 1);
        for (int i = 0; i < (limit + 1); i++)
        {
            Theta += (2.0f * Mathf.PI) / 480;
            float x = radius * Mathf.Cos(Theta);
            float y = radius * Mathf.Sin(Theta);
            LineDrawer.SetPosition(i, new Vector3(x, y + 12f, 0));
			LineDrawer.SetColors(new Color(1, 0.976f, 0.921f, alpha), new Color(1, 0.976f, 0.921f, alpha));

			// The Image's enabled flag is the once-only guard, since the block turns it on.
			if(thetaLimit > 0.99f && !explosion.GetComponent<Image>().enabled)
			{
				explosion.GetComponent<Image>().enabled = true;
				LeanTween.scale(explosion, Vector3.one * 10f, .5f).setEase(LeanTweenType.easeOutCubic);

				LeanTween.alpha(explosion.GetComponent<RectTransform>(), 0, 0.5f).setEase(LeanTweenType.easeOutCubic);

				GetComponent<AudioSource>().Play();
				exploded = true;

				LeanTween.scale(bribeLixLogo, Vector3.one * 0.85f, 1f).setEase(LeanTweenType.easeOutElastic);

				LeanTween.value(gameObject, radius, 4.3f, 1f).setOnUpdate(
					(float val)=>{
					radius = val;
				}).setEase(LeanTweenType.easeOutElastic);

				LeanTween.scale(glow, 1.06f * glow.transform.localScale, 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(
					()=>{
					FinishOff();
				});
			}
        }
    }

	void FinishOff()
	{
		LeanTween.scale(bribeLixLogo, Vector3.one * 1.45f, 1.5f).setEase(LeanTweenType.easeInCubic);
		
		LeanTween.value(gameObject, radius, 8.5f, 1.5f).setOnUpdate(
			(float val)=>{
			radius = val;
		}).setEase(LeanTweenType.easeInCubic);

		LeanTween.scale(glow, 1.9f * glow.transform.localScale, 1.5f).setEase(LeanTweenType.easeInCubic);
	}

    IEnumerator PreloadGameScene()
    {
        async = Application.LoadLevelAsync("Game");
        // Holds the finished load until Update sets this true.
        async.allowSceneActivation = false;

        yield break;
    }
}
