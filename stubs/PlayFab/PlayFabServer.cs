// Stand-in for the PlayFab title service behind the client SDK: a local in-memory service keeping
// accounts (by CustomId), display names, friends, title data, catalogs, stores, inventories and
// virtual currency balances. Every answer is computed from the request and this state. The host and
// tests set title data, catalog and store items and grant currency; Engine.Reset clears it all.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabServer
    {
        class Account
        {
            public string Id, CustomId, DisplayName;
            public HashSet<string> Friends = new HashSet<string>();
            public List<ItemInstance> Inventory = new List<ItemInstance>();
            public Dictionary<string, int> Currency = new Dictionary<string, int>();
        }

        internal class Failure : Exception
        {
            public PlayFabErrorCode Code;
            public Failure(PlayFabErrorCode code, string message) : base(message) { Code = code; }
        }

        /// <summary>Title data returned by GetTitleData; empty unless the host or a test sets it.</summary>
        public static readonly Dictionary<string, string> TitleData = new Dictionary<string, string>();

        static readonly List<Account> accounts = new List<Account>();
        static readonly Dictionary<string, List<CatalogItem>> catalogs = new Dictionary<string, List<CatalogItem>>();
        static readonly Dictionary<(string, string), List<StoreItem>> stores = new Dictionary<(string, string), List<StoreItem>>();
        static string primaryCatalog;
        static long lastId;
        /// <summary>
        /// The session here is the PlayFabId itself, whereas the SDK keeps a session ticket that
        /// the service issues at login.
        /// </summary>
        internal static string session;   // the client's logged-in PlayFabId, set when a login reply arrives

        static PlayFabServer()
        {
            Engine.Resetting += () =>
            {
                TitleData.Clear(); accounts.Clear(); catalogs.Clear(); stores.Clear();
                primaryCatalog = null; lastId = 0; session = null; PlayFabSettings.TitleId = null;
            };
        }

        // ---- host / test facing ----

        /// <summary>PlayFabId of the account the client is logged in as, or null.</summary>
        public static string LoggedInPlayFabId { get { return session; } }

        /// <summary>Makes (or finds) the account for customId and gives it displayName; returns its PlayFabId.</summary>
        public static string AddAccount(string customId, string displayName)
        {
            Account a = accounts.FirstOrDefault(x => x.CustomId == customId) ?? NewAccount(customId);
            if (displayName != null && accounts.Any(x => x != a && x.DisplayName == displayName))
                throw new ArgumentException("display name taken: " + displayName);
            a.DisplayName = displayName;
            return a.Id;
        }

        /// <summary>Adds an item (or another currency price of it) to a catalog version; the first version added is the primary catalog.</summary>
        public static void AddCatalogItem(string catalogVersion, string itemId, string currency, uint price)
        {
            if (!catalogs.TryGetValue(catalogVersion, out List<CatalogItem> items)) catalogs[catalogVersion] = items = new List<CatalogItem>();
            primaryCatalog = primaryCatalog ?? catalogVersion;
            CatalogItem item = items.FirstOrDefault(i => i.ItemId == itemId);
            if (item == null) items.Add(item = new CatalogItem { ItemId = itemId });
            item.VirtualCurrencyPrices[currency] = price;
        }

        /// <summary>Adds a catalog item to a store with the store's own price.</summary>
        public static void AddStoreItem(string catalogVersion, string storeId, string itemId, string currency, uint price)
        {
            if (FindItem(catalogVersion, itemId) == null) throw new ArgumentException("no item " + itemId + " in catalog " + catalogVersion);
            if (!stores.TryGetValue((catalogVersion, storeId), out List<StoreItem> items)) stores[(catalogVersion, storeId)] = items = new List<StoreItem>();
            StoreItem item = items.FirstOrDefault(i => i.ItemId == itemId);
            if (item == null) items.Add(item = new StoreItem { ItemId = itemId });
            item.VirtualCurrencyPrices[currency] = price;
        }

        /// <summary>Grants (or, negative, takes) virtual currency; balances start at 0.</summary>
        public static void AddCurrency(string playFabId, string code, int amount)
        {
            Account a = accounts.FirstOrDefault(x => x.Id == playFabId) ?? throw new ArgumentException("no account " + playFabId);
            a.Currency[code] = Balance(playFabId, code) + amount;
        }

        public static int Balance(string playFabId, string code)
        {
            Account a = accounts.FirstOrDefault(x => x.Id == playFabId);
            return a != null && a.Currency.TryGetValue(code, out int v) ? v : 0;
        }

        // ---- the service's answers (called by PlayFabClientAPI on the reply frame) ----

        internal static LoginResult Login(LoginWithCustomIDRequest r)
        {
            if (string.IsNullOrEmpty(r.TitleId ?? PlayFabSettings.TitleId)) throw new Failure(PlayFabErrorCode.InvalidTitleId, "Invalid title id");
            if (string.IsNullOrEmpty(r.CustomId)) throw new Failure(PlayFabErrorCode.InvalidParams, "Invalid input parameters: CustomId is required");
            Account a = accounts.FirstOrDefault(x => x.CustomId == r.CustomId);
            bool created = a == null;
            if (created && r.CreateAccount != true) throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found");
            if (created) a = NewAccount(r.CustomId);
            return new LoginResult { PlayFabId = a.Id, NewlyCreated = created };
        }

        internal static UpdateUserTitleDisplayNameResult SetDisplayName(string session, UpdateUserTitleDisplayNameRequest r)
        {
            Account me = Me(session);
            string name = r.DisplayName;
            if (string.IsNullOrEmpty(name) || name.Length < 3 || name.Length > 25)
                throw new Failure(PlayFabErrorCode.InvalidParams, "Invalid input parameters: DisplayName must be 3 to 25 characters");
            if (accounts.Any(x => x != me && x.DisplayName == name)) throw new Failure(PlayFabErrorCode.UsernameNotAvailable, "Name not available");
            me.DisplayName = name;
            return new UpdateUserTitleDisplayNameResult { DisplayName = name };
        }

        internal static GetTitleDataResult GetTitleData(GetTitleDataRequest r)
        {
            // Every key is returned, whereas the service's request can name Keys to fetch just
            // those, and this request model has no field for that.
            return new GetTitleDataResult { Data = new Dictionary<string, string>(TitleData) };
        }

        internal static AddFriendResult AddFriend(string session, AddFriendRequest r)
        {
            Account me = Me(session);
            // Only a display name finds the friend here, whereas the service also accepts the
            // friend's PlayFabId, username or email.
            if (string.IsNullOrEmpty(r.FriendTitleDisplayName)) throw new Failure(PlayFabErrorCode.InvalidParams, "Invalid input parameters: no friend given");
            Account friend = accounts.FirstOrDefault(x => x.DisplayName == r.FriendTitleDisplayName);
            if (friend == null) throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found: " + r.FriendTitleDisplayName);
            if (friend == me) throw new Failure(PlayFabErrorCode.InvalidParams, "Cannot add yourself as a friend");
            if (!me.Friends.Add(friend.Id)) throw new Failure(PlayFabErrorCode.UsersAlreadyFriends, "Users are already friends");
            return new AddFriendResult { Created = true };
        }

        internal static GetCatalogItemsResult GetCatalogItems(GetCatalogItemsRequest r)
        {
            catalogs.TryGetValue(r.CatalogVersion ?? primaryCatalog ?? "", out List<CatalogItem> items);
            return new GetCatalogItemsResult { Catalog = (items ?? new List<CatalogItem>()).Select(i => new CatalogItem
                { ItemId = i.ItemId, VirtualCurrencyPrices = new Dictionary<string, uint>(i.VirtualCurrencyPrices) }).ToList() };
        }

        internal static GetStoreItemsResult GetStoreItems(GetStoreItemsRequest r)
        {
            if (!stores.TryGetValue((r.CatalogVersion ?? primaryCatalog, r.StoreId), out List<StoreItem> items))
                throw new Failure(PlayFabErrorCode.StoreNotFound, "Store not found: " + r.StoreId);
            return new GetStoreItemsResult { Store = items.Select(i => new StoreItem { ItemId = i.ItemId, VirtualCurrencyPrices = new Dictionary<string, uint>(i.VirtualCurrencyPrices) }).ToList() };
        }

        internal static GetUserInventoryResult GetUserInventory(string session)
        {
            Account me = Me(session);
            return new GetUserInventoryResult { Inventory = me.Inventory.Select(i => new ItemInstance { ItemId = i.ItemId }).ToList(), VirtualCurrency = new Dictionary<string, int>(me.Currency) };
        }

        // Buys from the primary catalog at its price in the given currency.
        internal static PurchaseItemResult PurchaseItem(string session, PurchaseItemRequest r)
        {
            Account me = Me(session);
            // The service's PurchaseItem can take a catalog version and a store id and then charge
            // the store's price; here neither is taken, so prices set through AddStoreItem never
            // change what a purchase costs.
            CatalogItem item = FindItem(primaryCatalog, r.ItemId) ?? throw new Failure(PlayFabErrorCode.ItemNotFound, "Item not found: " + r.ItemId);
            if (r.VirtualCurrency == null || !item.VirtualCurrencyPrices.TryGetValue(r.VirtualCurrency, out uint price))
                throw new Failure(PlayFabErrorCode.WrongVirtualCurrency, "Item " + r.ItemId + " has no price in " + r.VirtualCurrency);
            if (r.Price != price) throw new Failure(PlayFabErrorCode.WrongPrice, "Price " + r.Price + " does not match " + price);
            if (Balance(me.Id, r.VirtualCurrency) < price) throw new Failure(PlayFabErrorCode.InsufficientFunds, "Insufficient funds in " + r.VirtualCurrency);
            me.Currency[r.VirtualCurrency] = Balance(me.Id, r.VirtualCurrency) - (int)price;
            me.Inventory.Add(new ItemInstance { ItemId = item.ItemId });
            return new PurchaseItemResult { Items = new List<ItemInstance> { new ItemInstance { ItemId = item.ItemId } } };
        }

        // ---- helpers ----

        static Account Me(string session)
        {
            return accounts.FirstOrDefault(x => x.Id == session) ?? throw new Failure(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
        }

        static Account NewAccount(string customId)
        {
            if (string.IsNullOrEmpty(customId)) throw new ArgumentException("customId required");
            Account a = new Account { Id = NextId(), CustomId = customId };
            accounts.Add(a);
            return a;
        }

        /// <summary>
        /// Ids here are 16 uppercase hex digits counted up from a fixed start, so after each
        /// Engine.Reset the accounts made in the same order get the same ids again, unlike the ids
        /// the service hands out.
        /// </summary>
        static string NextId() { return (0x5EED00000000L + ++lastId).ToString("X16"); }

        static CatalogItem FindItem(string catalogVersion, string itemId)
        {
            return catalogVersion != null && catalogs.TryGetValue(catalogVersion, out List<CatalogItem> items) ? items.FirstOrDefault(i => i.ItemId == itemId) : null;
        }
    }
}
