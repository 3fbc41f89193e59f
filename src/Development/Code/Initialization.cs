/*
 * Sets a 60 fps cap and builds the GameData singleton on Awake. On Start it shows a global waiting
 * screen, hooks the GameSparks availability and authentication events, and then starts the auth
 * check. Each handler unhooks itself after its first call. Availability always loads the main
 * menu. Authentication stores the user id, stops the check, and then either logs out or reports
 * success, depending on a persisted logout flag.
 */
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Initialization : MonoBehaviour
{
    #region --------------------------------------------------- Unity Callbacks---------------------------

    void Awake()
    {
        Application.targetFrameRate = 60;
        // Created in Awake so that GameData.Instance exists before this object's Start and before
        // the authentication handler reads IsShouldLogout.
        GameData.Create();
    }

    void Start()
    {
        WaitingScreenManager.ShowGlobal();
        // Handlers are attached before the auth check starts so that events raised by the check
        // are caught.
        GS.GameSparksAvailable += HandleGameSparksAvailable;
        GS.GameSparksAuthenticated += GameSparksAuthenticatedCallback;
        GameSparksManager.Instance.StartCheckGSAuth();
    }

    void OnDestroy()
    {
        GS.GameSparksAvailable -= HandleGameSparksAvailable;
        GS.GameSparksAuthenticated -= GameSparksAuthenticatedCallback;
    }

    #endregion

    private void HandleGameSparksAvailable(bool available)
    {
        Debug.Log("HandleGameSparksAvailable: " + available);
        GS.GameSparksAvailable -= HandleGameSparksAvailable;
        // The main menu is loaded whether available is true or false.
        SceneManager.LoadScene("MainMenu");
    }

    private void GameSparksAuthenticatedCallback(string data)
    {
        GS.GameSparksAuthenticated -= GameSparksAuthenticatedCallback;
        Debug.Log("Authenticated: " + data);
        GameSparksManager.UserId = data;
        GameSparksManager.Instance.StopCheckGSAuth();
        // A logout request persisted in PlayerPrefs wins over the fresh authentication: the
        // session is ended and the not-authenticated path is taken instead.
        if (GameData.Instance.IsShouldLogout)
        {
            GameSparksManager.Instance.DoLogout();
            GameSparksManager.Instance.NotAuthenticated();
        }
        else
        {
            GameSparksManager.Instance.Authenticated();
        }
    }
}
