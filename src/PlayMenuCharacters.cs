/*
 * Places character models in menu slots. Each call empties the slot's "Character" child of old
 * models and spawns a non-playable character from the factory under it. It then zeroes the new
 * model's local position, scales it evenly, turns it 180 degrees and hides that slot's waiting
 * text. Start fills slots 0, 1 and 2 with character indices 0, 3 and 2.
 */
using UnityEngine;

public class PlayMenuCharacters : MonoBehaviour {

	public Transform[] positions;
    private float defaultScale = 220f;

    private void Start()
	{
        createCharacter (0, 0, defaultScale);
        createCharacter (3, 1, defaultScale);
        createCharacter (2, 2, defaultScale);
	}

	public void createCharacter (int characterIndex, int positionIndex)
	{
        createCharacter(characterIndex, positionIndex, defaultScale);
    }

    public void createCharacter(int characterIndex, int positionIndex, float scale)
    {
        if (positionIndex < positions.Length)
        {
            Transform characterPosition = positions[positionIndex].FindChild("Character");
            if (characterPosition.childCount > 0)
            {
                foreach (Transform child in characterPosition)
                {
                    Destroy(child.gameObject);
                }
            }
            var character = CharacterFactory.instance.CreateCharacterNonPlayable(characterIndex);
            character.transform.SetParent(characterPosition);
            character.transform.localPosition = Vector3.zero;
            character.transform.localScale = new Vector3(scale, scale, scale);
			character.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            // Slot positionIndex pairs with the child named Character{positionIndex+1}, so slot 0
            // uses Character1.
            transform.Find("Character" + (positionIndex + 1) + "/WaitingText").gameObject.SetActive(false);
        }
        else
        {
            Debug.LogWarning("LOG WARNING: createCharacter: index out of bounds");
        }
    }
}
