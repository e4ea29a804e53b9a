/*
 * Fills a vertical list from MatchmakingData.onlineMatchList each time the component is enabled.
 * UpdateScrollList resets the base list and adds one prefab element per MatchDesc, stacked 220
 * units apart. Each element shows the match name and player count. Its Join button stores that
 * MatchDesc in MatchmakingData.selectedOnlineMatch and calls the menu's join step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking.Match;

public class OnlineVerticalScrollRect : VerticalScrollRect
{
	public void OnEnable()
	{
		UpdateScrollList();
	}

	public override void UpdateScrollList() {
		ResetScrollRect();
		for (int i = 0; i < MatchmakingData.onlineMatchList.Count; i++)
		{
			AddElement(MatchmakingData.onlineMatchList[i]);
		}
	}

	public RectTransform InstantiateElement(MatchDesc matchDesc)
	{
		RectTransform newElement = Instantiate(elementPrefab);
		newElement.parent = panel;
		newElement.anchoredPosition = panelCenter.anchoredPosition + new Vector2(0, -220 * panelElements.Count);
		newElement.transform.localScale = new Vector3(1, 1, 1);

		newElement.transform.Find("GameName").GetComponent<Text>().text = matchDesc.name;
		// Shows current over maximum players, for example "2 / 4".
		newElement.transform.Find("GamePlayers").GetComponent<Text>().text = matchDesc.currentSize + " / " + matchDesc.maxSize;
		// The delegate captures this call's matchDesc, so each button joins its own match.
		newElement.transform.Find("Join").GetComponent<Button>().onClick.AddListener(delegate() { JoinGameCall(matchDesc); });

		return newElement;
	}

	public void JoinGameCall(MatchDesc matchDesc){
		MatchmakingData.selectedOnlineMatch = matchDesc;
		MenuGUI.instance.CharacterSelectButtonJoin();
	}

	public void AddElement(MatchDesc matchDesc)
	{
		RectTransform newElement = InstantiateElement(matchDesc);
		panelElements.Add(newElement);
		// The distance arrays are reallocated so their length follows the element count.
		elementsLength = panelElements.Count;
		elementsDistance = new float[elementsLength];
		elementsDistanceReposition = new float[elementsLength];
	}
}
