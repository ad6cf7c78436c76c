/*
 * Mirrors the static settings on DataScript into the settings labels and slider, and writes each
 * change straight back. SetValues refreshes the display when the settings page is shown. Each
 * toggle flips one flag, updates its label and saves immediately.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelSettings : MonoBehaviour
{
	public Slider slider;
	public GameObject controlText, holidayModeText, birdSpecialtiesText, effectsText, restoreButton;

	public void SetValues()
	{
		effectsText.GetComponent<TextMeshProUGUI>().text = DataScript.effectsEnabled ? "Enabled" : "Disabled";
		controlText.GetComponent<TextMeshProUGUI>().text = DataScript.newControls ? "No Flip" : "Legacy";
		// The label is inverted against the flag, so bypassHolidayMode true reads "Disabled".
		holidayModeText.GetComponent<TextMeshProUGUI>().text = DataScript.bypassHolidayMode ? "Disabled" : "Enabled";
		birdSpecialtiesText.GetComponent<TextMeshProUGUI>().text = DataScript.birdSpecialties ? "Enabled" : "Disabled";
		// Assigning slider.value raises onValueChanged when the value differs, so after Start this
		// can run ValueChangeCheck and play its tick.
		slider.value = DataScript.volume;
		restoreButton.SetActive(!DataScript.firstTimePlaying);
	}

	// Use this for initialization
	public void Start()
	{
		slider.onValueChanged.AddListener(delegate { ValueChangeCheck(); });
	}

	public void ValueChangeCheck()
	{
		// Volume is kept as a whole step scaled by 0.2: a slider value of 3.4 stores 3 and sets
		// the listener volume to 0.6.
		DataScript.volume = (sbyte)Mathf.RoundToInt(slider.value);
		AudioListener.volume = DataScript.volume * 0.2f;
		Sound.instance.PlayTickSound();
	}

	public void OnPressControlButton()
	{
		DataScript.newControls = !DataScript.newControls;
		controlText.GetComponent<TextMeshProUGUI>().text = DataScript.newControls ? "No Flip" : "Legacy";
		DataScript.instance.SaveImmediate();
	}

	public void OnPressHolidayButton()
	{
		DataScript.bypassHolidayMode = !DataScript.bypassHolidayMode;
		holidayModeText.GetComponent<TextMeshProUGUI>().text = DataScript.bypassHolidayMode ? "Disabled" : "Enabled";
		// Only the stored flag changes here; the toast tells the player the effect waits for a
		// restart.
		Camera.main.GetComponent<MainCamera>().ShowToast("Changes will take effect after you restart the game.", 0, -1);
		DataScript.instance.SaveImmediate();
	}

	public void OnPressSpecialtyButton()
	{
		DataScript.birdSpecialties = !DataScript.birdSpecialties;
		birdSpecialtiesText.GetComponent<TextMeshProUGUI>().text = DataScript.birdSpecialties ? "Enabled" : "Disabled";
		DataScript.instance.SaveImmediate();
	}

	public void OnPressEffectsButton()
	{
		DataScript.effectsEnabled = !DataScript.effectsEnabled;
		effectsText.GetComponent<TextMeshProUGUI>().text = DataScript.effectsEnabled ? "Enabled" : "Disabled";
		DataScript.instance.SaveImmediate();
	}

	public void OnPressRestore()
    {
		// With no network at all, restore is not attempted and a toast is shown instead.
		if (Application.internetReachability == NetworkReachability.NotReachable)
        {
			Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.", 0, -1);
        }else{
			DataScript.instance.SignIn(7);
		}
    }
}
