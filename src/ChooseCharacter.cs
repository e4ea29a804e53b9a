/*
 * Reads which character toggle is on, takes the number from its name and, if one is found, tells
 * the menu to start the game. The stored number is then available through GetSelectedCharacterId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ChooseCharacter : MonoBehaviour {

	private static ChooseCharacter _instance;
    public static ChooseCharacter instance {
		get {
			if (_instance == null) _instance = FindObjectOfType(typeof(ChooseCharacter)) as ChooseCharacter;
			
			return _instance;
		}
	}

	public ToggleGroup charactersToggleGroup;
	public GameObject playMenuCharacters_2v2;
	public GameObject playMenuCharacters_PlayWithFriends;

	private int charIndex;
	
	private ChooseCharacter() {}

	public int GetSelectedCharacterId () {
		return charIndex;
	}
	
	/// <summary>
	/// Uses the first active toggle in the group. A toggle named "Character3" leaves "3", so
	/// charIndex becomes 3.
	/// </summary>
	public void ConfirmCharacter () {
		IEnumerator<Toggle> characters = charactersToggleGroup.ActiveToggles().GetEnumerator();
		characters.MoveNext();
		Toggle t = characters.Current;
		string s = t.name.Replace("Character", string.Empty);
		// If parsing fails, charIndex is set to 0 and the game is not started.
		if (int.TryParse(s, out charIndex)) {
			MenuGUI.instance.StartGameButton();
		}
	}
}
