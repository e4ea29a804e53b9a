/*
 * Wraps PlayFab client economy calls for the catalog, a store, the player inventory and purchases.
 * Each public method builds a request and passes reply and error callbacks. The callbacks write
 * results or the error message to the log and keep nothing. Catalog and store requests name the
 * same catalog version.
 */
using UnityEngine;

using PlayFab;
using PlayFab.ClientModels;
using System;


public class PlayFabManager : MonoBehaviour {

	private string PlayFabId;

	void Start () {
	
		// Sets the same title id that MainManager sets in Awake.
		PlayFabSettings.TitleId = "YOUR_TITLE_ID";
	
	}

	public void GetCatalogItems () {

		Debug.Log("blabla");

		GetCatalogItemsRequest request = new GetCatalogItemsRequest
		{
			CatalogVersion = "Fur Fight Assets"
		};
		PlayFabClientAPI.GetCatalogItems(request, OnCatalogItemsReply, OnCatalogItemsError);

	}

	private void OnCatalogItemsReply(GetCatalogItemsResult result){
		Debug.Log("catalog items: ");

		for(int i = 0; i < result.Catalog.Count; i++)
		{
			Debug.Log(result.Catalog[i].ItemId);

		}
	}

	private void OnCatalogItemsError(PlayFabError error){

		Debug.Log("error");
	}

	public void GetStoreItems () {
		
		// Store items are read from the named store within the shared catalog version.
		GetStoreItemsRequest request = new GetStoreItemsRequest
		{
			CatalogVersion = "Fur Fight Assets",
			StoreId = "AndroidChestStore"
		};
		PlayFabClientAPI.GetStoreItems(request, OnStoreItemsReply, OnStoreItemsError);
		
	}

	private void OnStoreItemsReply(GetStoreItemsResult result){
		Debug.Log("store items: ");
		
		for(int i = 0; i < result.Store.Count; i++)
		{
			Debug.Log(result.Store[i].ItemId +" - "+result.Store[i].VirtualCurrencyPrices);
		}
	}
	
	private void OnStoreItemsError(PlayFabError error){
		
		Debug.Log("error: " + error.ErrorMessage);
	}

	public void GetUserInventoryRequest(){
		
		GetUserInventoryRequest request = new GetUserInventoryRequest();
		
		PlayFabClientAPI.GetUserInventory(request, OnPlayerInventoryReply, OnPlayerInventoryError);
		
	}

    private void OnPlayerInventoryReply(GetUserInventoryResult result)
    {
        Debug.Log("player inventory: ");

        // Lists item ids, then the currency key and value collections.
        for (int i = 0; i < result.Inventory.Count; i++)
        {
            Debug.Log(result.Inventory[i].ItemId);
        }

        Debug.Log("currency: ");
        Debug.Log(result.VirtualCurrency.Keys);
        Debug.Log(result.VirtualCurrency.Values);

        for (int i = 0; i < result.VirtualCurrency.Count; i++)
        {
        }

    }

    private void OnPlayerInventoryError(PlayFabError error){
		
		Debug.Log("error: " + error.ErrorMessage);
	}

	public void PurchaseItem(String itemId,  int expectedPrice){

		// The purchase is charged in virtual currency GE, with expectedPrice sent as the price.
		PurchaseItemRequest request = new PurchaseItemRequest
		{
			ItemId = itemId,
			VirtualCurrency = "GE",
			Price = expectedPrice
		};
		PlayFabClientAPI.PurchaseItem(request, OnPurchaseItemReply, OnPurchaseItemError);


	}

	private void OnPurchaseItemReply(PurchaseItemResult result){
		Debug.Log("purchase complete");
		Debug.Log(result.Items);
	}

	private void OnPurchaseItemError(PlayFabError error){
		
		Debug.Log("error: " + error.ErrorMessage);
	}


}
