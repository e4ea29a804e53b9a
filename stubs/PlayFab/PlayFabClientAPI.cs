// Stand-in for the PlayFab client SDK (PlayFabSettings, PlayFabClientAPI, PlayFabError): each call
// goes to the local in-memory service PlayFabServer and its reply (result or error) arrives on a
// later frame through Engine.Post, never inside the call. As in the SDK, a call other than login
// needs the session that a delivered login reply set.
using System;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public enum PlayFabErrorCode
    {
        InvalidParams = 1000, AccountNotFound = 1001, InvalidTitleId = 1004,
        UsernameNotAvailable = 1009, ItemNotFound = 1047, WrongVirtualCurrency = 1052, WrongPrice = 1053,
        InsufficientFunds = 1059, NotAuthenticated = 1074, UsersAlreadyFriends = 1183, StoreNotFound = 1221
    }

    public class PlayFabError
    {
        // HttpCode is the HTTP status of the refused request; Error is the PlayFab error number.
        public int HttpCode;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
    }

    public static class PlayFabClientAPI
    {
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(request, false, s => PlayFabServer.Login(request), r => { PlayFabServer.session = r.PlayFabId; resultCallback?.Invoke(r); }, errorCallback);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(request, true, s => PlayFabServer.SetDisplayName(s, request), resultCallback, errorCallback);
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(request, true, s => PlayFabServer.GetTitleData(request), resultCallback, errorCallback);
        }

        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(request, true, s => PlayFabServer.AddFriend(s, request), resultCallback, errorCallback);
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(request, true, s => PlayFabServer.GetCatalogItems(request), resultCallback, errorCallback);
        }

        public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(request, true, s => PlayFabServer.GetStoreItems(request), resultCallback, errorCallback);
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(request, true, s => PlayFabServer.GetUserInventory(s), resultCallback, errorCallback);
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(request, true, s => PlayFabServer.PurchaseItem(s, request), resultCallback, errorCallback);
        }

        // The session is taken when the call is made (client side); the service answers on the next frame.
        static void Call<T>(object request, bool needsLogin, Func<string, T> serve, Action<T> ok, Action<PlayFabError> fail)
        {
            string session = PlayFabServer.session;
            Engine.Post(() =>
            {
                T result;
                try
                {
                    if (needsLogin && session == null) throw new PlayFabServer.Failure(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                    if (request == null) throw new PlayFabServer.Failure(PlayFabErrorCode.InvalidParams, "Request is null");
                    result = serve(session);
                }
                catch (PlayFabServer.Failure f)
                {
                    fail?.Invoke(new PlayFabError { HttpCode = 400, Error = f.Code, ErrorMessage = f.Message });
                    return;
                }
                ok?.Invoke(result);
            });
        }
    }
}
