/*
 * Saves game data immediately, then asks the application to quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

public class ButtonQuit : MonoBehaviour {
public void QuitGame()
{
	DataScript.instance.SaveImmediate();
	Application.Quit();
}
}
