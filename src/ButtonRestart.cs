/*
 * Animates an end-of-game action button and runs the action named by its label. TweenButtonScale
 * makes the button pulse in scale; hover stops the pulse and highlights the button, and exit
 * restores the colors and restarts the pulse. A click reads the child labels to choose between
 * returning to the menu, requesting a rematch, doing nothing, or closing the game-over state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;


public class ButtonRestart : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler {

public GameObject background;
public GameObject text;
public GameObject panelMainMenu;
public GameObject icon;
private Transform myTransform;
private float orgSca;
private int scaleTweenID;
private int colorTweenID;
private int textTweenID;
private int iconTweenID;

void Awake() {
	myTransform = this.transform;
	// Only the x scale is stored; all scale targets are uniform and built from it.
	orgSca = myTransform.localScale.x;
}

public void TweenButtonScale()
{
	LeanTween.cancel(scaleTweenID);
	// Ping-pong with -1 loops forever between the current scale and orgSca + 0.07, e.g. 1.0 and
	// 1.07, taking 1 second each way.
	scaleTweenID = LeanTween.scale(gameObject, Vector3.one * (0.07f + orgSca), 1f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1).id;
}

public void OnPointerEnter(PointerEventData eventData)
{
	LeanTween.cancel(scaleTweenID);
	LeanTween.cancel(colorTweenID);
	LeanTween.cancel(textTweenID);
	LeanTween.cancel(iconTweenID);
	background.GetComponent<Image>().enabled = true;
	scaleTweenID = LeanTween.scale(gameObject, Vector3.one * (0.07f + orgSca), 0.15f).id;
	colorTweenID = LeanTween.color(background.GetComponent<RectTransform>(), new Color(1f, 0.976f, 0.921f, 1f), 0.15f).id;
	textTweenID = LeanTween.value(text, text.GetComponent<TextMeshProUGUI>().color, 
	ColorScript.instance.GetCurrentColor(), 0.15f).setOnUpdate((Color val) => {
		text.GetComponent<TextMeshProUGUI>().color = val;
	}).id;
	iconTweenID = LeanTween.color(icon.GetComponent<RectTransform>(), 
	ColorScript.instance.GetCurrentColor(), 0.15f).id;
}

public void OnPointerExit(PointerEventData eventData)
{
	LeanTween.cancel(scaleTweenID);
	LeanTween.cancel(colorTweenID);
	LeanTween.cancel(textTweenID);
	LeanTween.cancel(iconTweenID);
	// Chaining TweenButtonScale on completion restarts the pulse from the original scale.
	scaleTweenID = LeanTween.scale(gameObject, Vector3.one * orgSca, 0.2f).setOnComplete(TweenButtonScale).id;
	// The background fades to the same color with alpha 0 and is then disabled; enter re-enables
	// it.
	colorTweenID = LeanTween.color(background.GetComponent<RectTransform>(), new Color(1f, 0.976f, 0.921f, 0f), 0.2f).setOnComplete(()=> {
		background.GetComponent<Image>().enabled = false;
	}).id;
	textTweenID = LeanTween.value(text, text.GetComponent<TextMeshProUGUI>().color, 
		new Color(1f, 0.976f, 0.921f, 1f), 0.15f).setOnUpdate((Color val) => {
		text.GetComponent<TextMeshProUGUI>().color = val;
	}).id;
	iconTweenID = LeanTween.color(icon.GetComponent<RectTransform>(), 
	new Color(1f, 0.976f, 0.921f, 1f), 0.15f).id;
}

IEnumerator OnClickAsync()
{
	TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();
	// The first label that matches a known word decides the action; BEGIN only logs and lets the
	// loop continue, and an unmatched label leads to the game-over path below.
	foreach(TextMeshProUGUI textComp in texts)
	{
		if(textComp.text == "MAIN MENU")
		{
			Camera.main.GetComponent<MainCamera>().BackToMainMenu();
			yield break;
		} else if(textComp.text == "REMATCH")
		{
			Debug.Log("Preparing Rematch.");
			if(!DataScript.matchInProgress)
			{
				GetComponent<Button>().interactable = false;
				SetText("ATTEMPTING");
			} else {
				GetComponent<Button>().interactable = false;
				SetText("WAITING");
			}
			DataScript.instance.Rematch();
			yield break;
		} else if(textComp.text == "SUBMIT")
		{
			yield break;
		} else if(textComp.text == "BEGIN")
		{
			Debug.Log("Beginning Rematch.");
		}
	}

	PanelInGame.instance.GameOver(false);
	if(!DataScript.matchInProgress) {
		GameObject leaf = GameObject.FindGameObjectWithTag("Leaf");
		if(leaf != null) { leaf.GetComponent<Leaf>().Reset(); }
	}
	GameObject gpgsPanel = GameObject.Find("GPGS Panel");
	if(gpgsPanel != null)
	{
		gpgsPanel.GetComponent<PanelToggle>().SetPanel(false);
	}
	// Cancels every tween on this button, which also stops the pulse.
	LeanTween.cancel(gameObject);
}

	public void OnClick()
	{
		StartCoroutine(OnClickAsync());
	}

	public void SetText(string message)
	{
		// Overwrites every child TextMeshPro text, which changes what the next click matches.
		TextMeshProUGUI[] buttonText = GetComponentsInChildren<TextMeshProUGUI>();
		foreach(TextMeshProUGUI text in buttonText)
		{
			text.text = message;
		}
	}
}
