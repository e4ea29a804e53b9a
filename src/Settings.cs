/*
 * Settings menu that loads saved values from PlayerPrefs into its controls on Start and writes
 * each change back at once with Save. Name, video quality, network region and AI difficulty are
 * kept under their own keys. The music and sound toggles are not saved here: the first sets a
 * static screen-effects flag and the second mutes the FMOD master bus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    public InputField _inputNameChange;
    public Toggle _musicToggle;
    public Toggle _soundToggle;
    public Button _ChangeNameButton;
    public Dropdown _regionDropdown;

    public ToggleGroup _videoSettingsToggleGroup;
    public Toggle[] _videoSettingsToggles;
    public ToggleGroup _AISettingsToggleGroup;
    public Toggle[] _AISettingsToggles;

    private string _defaultName;

    private void Start()
    {
        // update name text
        if (PlayerPrefs.HasKey("playerName"))
        {
			_inputNameChange.text = PlayerPrefs.GetString("playerName");
			// The loaded name becomes the baseline; the change button stays disabled until the
			// input text differs from it.
			_defaultName = _inputNameChange.text;
            _ChangeNameButton.interactable = false;
        }
		if(PlayerPrefs.HasKey("videoSettings"))
		{
			int curQuality = PlayerPrefs.GetInt("videoSettings");
			Debug.Log("cur quality: " + curQuality);
			// Stored indices are used directly as array and dropdown positions, so they must match
			// the current toggle and option order.
			_videoSettingsToggles[curQuality].isOn = true;
		}
		if(PlayerPrefs.HasKey("photonRegion"))
		{
			int curRegionId = PlayerPrefs.GetInt("photonRegion");
			Debug.Log("cur region: " + curRegionId);
			_regionDropdown.value = curRegionId;
		}
		if(PlayerPrefs.HasKey("AISettings"))
		{
			int curDifficulty = PlayerPrefs.GetInt("AISettings");
			Debug.Log("AI setting: " + curDifficulty);
			_AISettingsToggles[curDifficulty].isOn = true;
		}
	}
    public void OnNameInputChange()
    {
        string tempNamme = _inputNameChange.text;
        if (_defaultName != tempNamme)
        {
            _ChangeNameButton.interactable = true;
        }
        else
        {
            _ChangeNameButton.interactable = false;
        }
    }

    public void ChangeName()
    {
		string writeValue = _inputNameChange.text;
		MainManager.instance.UpdatePlayerName(writeValue);
        PlayerPrefs.SetString("playerName", writeValue);
        PlayerPrefs.Save();

    }

	/// <summary>
	/// The index goes to QualitySettings with expensive changes applied, then is saved for Start to
	/// restore on the next launch.
	/// </summary>
	public void OnVideoSettingsChange(int qualityIndex){
		QualitySettings.SetQualityLevel (qualityIndex, true);	
		PlayerPrefs.SetInt("videoSettings", qualityIndex);
		PlayerPrefs.Save();
	}

	public void OnAISettingsChange(int difficultyIndex){
		PlayerPrefs.SetInt("AISettings", difficultyIndex);	
		PlayerPrefs.Save();
	}
	
	public void OnRegionChange ()
	{
		int newRegionValue = _regionDropdown.value;
		PlayerPrefs.SetInt("photonRegion", newRegionValue);
		PlayerPrefs.Save();
		// only reconnect to a new region if different to actual region
		if (newRegionValue != (int)PhotonNetwork.networkingPeer.CloudRegion)
		{
			StartCoroutine(WaitForDropdownHide());
		}
	}
	
	/// <summary>
	/// Waits 32 physics steps, about 0.64 s at Unity's default 0.02 s fixed timestep, before
	/// disconnecting from Photon.
	/// </summary>
	IEnumerator WaitForDropdownHide()
	{
		for (int i = 0; i < 32; i++) 
		{
			yield return new WaitForFixedUpdate ();
		}
		PhotonNetwork.Disconnect ();
	}

    public void OnMusicChange(bool setOn)
    {
        // The toggle's current state is read, not the setOn argument.
        if (_musicToggle.isOn)
        {
            GameData.doScreenEffects = true;
        }
        else
        {
            GameData.doScreenEffects = false;
        }

    }
    public void OnSoundChange(bool setOn)
    {
        if (_soundToggle.isOn)
        {
			// "bus:/" is the FMOD master bus path, so this mutes or unmutes all sound routed
			// through it.
			FMODUnity.RuntimeManager.GetBus("bus:/").setMute(false);
        }
        else
        {
            FMODUnity.RuntimeManager.GetBus("bus:/").setMute(true);
        }
    }
}
