// Stand-in for the PlayFab client SDK's request and result models (PlayFab.ClientModels), with the
// fields the game's scripts and the local service use.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// These models keep only some of the SDK's fields and derive from none of its request or
    /// result base classes.
    /// </summary>
    public class LoginWithCustomIDRequest { public string TitleId; public string CustomId; public bool? CreateAccount; }
    public class LoginResult { public string PlayFabId; public bool NewlyCreated; }

    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }

    public class GetTitleDataRequest { }
    public class GetTitleDataResult { public Dictionary<string, string> Data; }

    public class AddFriendRequest { public string FriendTitleDisplayName; }
    public class AddFriendResult { public bool Created; }

    public class CatalogItem
    {
        public string ItemId;
        /// <summary>
        /// Starts empty here, while the SDK's field starts null.
        /// </summary>
        public Dictionary<string, uint> VirtualCurrencyPrices = new Dictionary<string, uint>();
    }
    public class GetCatalogItemsRequest { public string CatalogVersion; }
    public class GetCatalogItemsResult { public List<CatalogItem> Catalog; }

    public class StoreItem
    {
        public string ItemId;
        public Dictionary<string, uint> VirtualCurrencyPrices = new Dictionary<string, uint>();
    }
    public class GetStoreItemsRequest { public string CatalogVersion; public string StoreId; }
    public class GetStoreItemsResult { public List<StoreItem> Store; }

    public class ItemInstance { public string ItemId; }
    public class GetUserInventoryRequest { }
    public class GetUserInventoryResult { public List<ItemInstance> Inventory; public Dictionary<string, int> VirtualCurrency; }

    public class PurchaseItemRequest { public string ItemId; public string VirtualCurrency; public int Price; }
    public class PurchaseItemResult { public List<ItemInstance> Items; }
}
