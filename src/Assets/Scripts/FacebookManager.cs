/*
 * Wraps the Facebook SDK as one component that persists across scenes. Awake keeps the first
 * instance and destroys any duplicates, then initializes the SDK or, if it is already initialized,
 * only activates the app. Login and GetAvatarLink each store one caller callback in a field and
 * start an asynchronous SDK request. The result reaches that callback from AuthCallback or
 * OnAPICallback, and a second call made before the first answer arrives replaces the stored
 * callback.
 */
using Facebook.Unity;
using Newtonsoft.Json;
using Talnotor.DataTemplates.Battle;
using Talnotor.Extensions;
using Talnotor.Responses;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    public static FacebookManager Instance { get; private set; }
    public bool IsLoggedIn
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }

    public string AccessToken
    {
        get
        {
            return Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
        }
    }

    /// <summary>
    /// Set by Login and invoked only from AuthCallback, and only when the SDK reports a logged-in
    /// user.
    /// </summary>
    private Action<AuthRegError> onLogIn;
    List<string> perms = new List<string>() { "public_profile", "email", "user_friends" };

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    void InitCallback()
    {
        if (FB.IsInitialized)
        {
            Debug.LogWarning("FB.IsLoggedIn " + FB.IsLoggedIn);
            Debug.LogWarning("CurrentAccessToken " + Facebook.Unity.AccessToken.CurrentAccessToken.ToStringNullOk());
            FB.ActivateApp();
        }
        else
            Debug.Log("Failed to Initialize the Facebook SDK");
    }

    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
        }
    }

    void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;
            Debug.Log(token.UserId);
            foreach (string perm in token.Permissions)
            {
                Debug.Log(perm);
            }
        }
        else
        {
            Debug.Log("User cancelled login");
        }

        // On cancel or failure the stored callback is not called, so callers get no error result.
        if (onLogIn != null && FB.IsLoggedIn)
            onLogIn(AuthRegError.None);
    }

    public void Login(Action<AuthRegError> OnLogIn = null)
    {
        onLogIn = OnLogIn;
        FB.LogInWithReadPermissions(perms, AuthCallback);
    }

    public void Logout()
    {
        FB.LogOut();
    }

    private Action<bool, string> avatarLinkCallback;
    public void GetAvatarLink(Action<bool, string> callback)
    {
        avatarLinkCallback = callback;
        // redirect=false makes the Graph API return JSON with the picture URL under data.url
        // instead of the image itself.
        FB.API("me/picture?type=large&redirect=false", HttpMethod.GET, OnAPICallback);
    }

    void OnAPICallback(IGraphResult response)
    {
        Dictionary<string, object> avatarData = null;
        bool hasData = avatarData != null;
        string url = string.Empty;
        // If either the data object or its url entry is missing, hasData ends up false and url
        // stays empty.
        hasData = response.ResultDictionary.TryGetValue<Dictionary<string, object>>("data", out avatarData);
        if (hasData)
            hasData = avatarData.TryGetValue<string>("url", out url);
        avatarLinkCallback.SafeInvoke(hasData, url);
    }
}
