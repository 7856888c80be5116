using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The personalised-ads switch of the settings: a tap flips the stored consent, which the next ad request follows.
/// </summary>
public class ButtonGPDRToggle : MonoBehaviour
{
	public Text stateText;

	void Start()
	{
		ShowState();
	}

	public void Toggle()
	{
		CUtils.SetGDPRConsent(!CUtils.GetGDPRConsent());
		PlayerPrefs.Save();
		ShowState();
	}

	private void ShowState()
	{
		stateText.text = CUtils.GetGDPRConsent() ? "ON" : "OFF";
	}
}
