/*
 * Keeps this object across scene loads and, each time the Main scene loads, parents it to the main
 * camera one unit in front.
 */
using UnityEngine;
using System.Collections;

public class Dust : MonoBehaviour {

	// Use this for initialization
	void Awake () 
	{
		DontDestroyOnLoad(gameObject);
	}

	IEnumerator AttachToCameraAsync()
	{
		transform.SetParent(Camera.main.transform);
		transform.localPosition = Vector3.forward;
		yield break;
	}

	void OnLevelWasLoaded(int level)
	{
		if(level == (int)GameController.Scenes.Main)
		{
			StartCoroutine(AttachToCameraAsync());
		}
	}
}
