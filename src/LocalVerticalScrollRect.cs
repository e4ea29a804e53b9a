/*
 * Fills a vertical list from MatchmakingData.localMatchList each time the component is enabled.
 * UpdateScrollList resets the base list and adds one prefab element per match index. Each new
 * element is stacked 220 units below the previous one and labelled with the match name. Its Join
 * button stores the index in MatchmakingData.selectedMatch and then calls the menu's join step.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalVerticalScrollRect : VerticalScrollRect
{
	public void OnEnable()
	{
		UpdateScrollList();
	}

	public override void UpdateScrollList() {
		ResetScrollRect();
		for (int i = 0; i < MatchmakingData.localMatchList.Count; i++)
		{
			AddElement(i);
		}
	}

	public RectTransform InstantiateElement(int matchId)
	{
		RectTransform newElement = Instantiate(elementPrefab);
		newElement.SetParent(panel);
		// Position comes from the current element count; the third element (count 2) sits at -440.
		newElement.anchoredPosition = panelCenter.anchoredPosition + new Vector2(0, -220 * panelElements.Count);
		newElement.transform.localScale = new Vector3(1, 1, 1);

		newElement.transform.Find("GameName").GetComponent<Text>().text = MatchmakingData.localMatchList[matchId].name;
		newElement.transform.Find("GamePlayers").GetComponent<Text>().text = string.Empty;
		newElement.transform.Find("Join").GetComponent<Button>().onClick.AddListener(delegate() { JoinGameCall(matchId); });

		return newElement;
	}

	public void JoinGameCall(int matchId){
		MatchmakingData.selectedMatch = matchId;
		MenuGUI.instance.CharacterSelectButtonJoin();
	}

	public void AddElement(int matchId)
	{
		RectTransform newElement = InstantiateElement(matchId);
		panelElements.Add(newElement);
		// The distance arrays are reallocated after every add so their length matches the element
		// count.
		elementsLength = panelElements.Count;
		elementsDistance = new float[elementsLength];
		elementsDistanceReposition = new float[elementsLength];
	}
}
