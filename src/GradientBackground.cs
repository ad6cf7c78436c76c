/*
 * Keeps a palette-tinted gradient across scene loads, parents it 10 units in front of the main
 * camera in the MainMenu and Main scenes, and tweens its colour at the alpha read from the palette
 * at Start.
 */
using UnityEngine;

public class GradientBackground : MonoBehaviour {

	public float alpha = 0f;
	int colorTweenID;

	public bool setCameraAsParent = true;

	// Use this for initialization
	void Awake () 
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		Color clr = ColorScript.instance.palettes[ColorScript.instance.index].gradientDifference;
		alpha = clr.a;
        SetGradientColor(clr, 0.5f);
	}

	void OnLevelWasLoaded(int level)
	{
		if(!setCameraAsParent)
			return;
		
		if(level == (int)GameController.Scenes.MainMenu)
		{
			transform.SetParent(Camera.main.transform);
			transform.localPosition = Vector3.forward * 10;
		}
		else if(level == (int)GameController.Scenes.Main)
		{
			transform.SetParent(Camera.main.transform);
			Camera.main.GetComponent<MainCamera>().myGradient = gameObject;
			transform.localPosition = Vector3.forward * 10;
		}
	}

    public void SetGradientColor(Color clr, float timeTarget = 0.5f)
    {
        // The caller's alpha is replaced by the one stored in Start.
        clr.a = alpha;

        LeanTween.cancel(colorTweenID);
        // Each call cancels the previous colour tween; with alpha 0, the renderer is switched off
        // when the tween ends.
        colorTweenID = alpha != 0 ? LeanTween.color(gameObject, clr, timeTarget).id : LeanTween.color(gameObject, clr, timeTarget).setOnComplete(() => { GetComponent<Renderer>().enabled = false; }).id;
        
    }
}
