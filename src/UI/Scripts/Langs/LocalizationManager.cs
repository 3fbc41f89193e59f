/*
 * Awake makes the first instance the persistent singleton, loads the table and the chosen locale,
 * and raises onReady and onUpdate at once. GetLocalizedString reads the static table in the
 * selected language. A server answer replaces the table only when its version is higher; it is
 * then stored in PlayerPrefs and onUpdate is raised. ChangeLocale saves the choice and raises
 * onUpdate as well.
 */
using System;
using Talnotor.DataTemplates.Localization;
using Talnotor.Helpers.Localization;
using GameSparks.Api.Messages;
using UnityEngine;

// The game's strings. Ready at once from local data (the last server table kept in PlayerPrefs, else the
// serialized default table); after each login, and on LOCALIZATION_UPDATED_MESSAGE, it asks the server for a newer table.
public class LocalizationManager : MonoBehaviour
{
    private const string LocaleKey = "locale";
    private const string DataKey = "localizationData";
    private const string FallbackLocale = "en";

    [SerializeField]
    private string defaultData;

    private static LocalizationData data;

    public static LocalizationManager Instance { get; private set; }
    public static bool IsReady { get; private set; }
    public static event Action onReady;
    public static event Action onUpdate;

    public string SelectedLanguage { get; private set; }

    void Awake()
    {
        // Any later manager destroys its own object and skips the rest, so only the first one
        // loads data and subscribes to login.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        // A stored table that is empty or fails to parse falls back to the serialized default. If
        // both fail, data stays null and every lookup returns its key.
        data = Parse(PlayerPrefs.GetString(DataKey, string.Empty)) ?? Parse(defaultData);
        string locale = PlayerPrefs.GetString(LocaleKey, string.Empty);
        // The locale is chosen in this order: the saved choice, else the table's default locale,
        // else en.
        SelectedLanguage = !string.IsNullOrEmpty(locale) ? locale : data != null && !string.IsNullOrEmpty(data.DefaultLocale) ? data.DefaultLocale : FallbackLocale;

        // IsReady is set before onReady fires, so code that subscribes later can check IsReady
        // instead of waiting.
        IsReady = true;
        if (onReady != null)
        {
            onReady();
        }
        NotifyUpdate();

        WaitForLogin();
    }

    void Start()
    {
        if (GameSparksManager.Instance != null)
        {
            GameSparksManager.Instance.MessageListener += OnScriptMessage;
        }
    }

    void OnDestroy()
    {
        if (Instance == this && GameSparksManager.Instance != null)
        {
            GameSparksManager.Instance.MessageListener -= OnScriptMessage;
        }
    }

    public static string GetLocalizedString(string key)
    {
        // With no table or an empty key, the key itself is returned. The language passed is null
        // when no manager exists.
        return data == null || string.IsNullOrEmpty(key) ? key : data.GetString(key, Instance != null ? Instance.SelectedLanguage : null);
    }

    public static string BuildString(string key, params object[] args)
    {
        return LocalizerHelpers.BuildText(key, args);
    }

    public static bool IsExistsString(string key)
    {
        // A key counts as existing only when its lookup differs from the key, so a translation
        // equal to its own key reads as missing.
        return !string.IsNullOrEmpty(key) && GetLocalizedString(key) != key;
    }

    public void ChangeLocale(string locale)
    {
        SelectedLanguage = locale;
        PlayerPrefs.SetString(LocaleKey, locale);
        PlayerPrefs.Save();
        NotifyUpdate();
    }

    // GameSparksManager drops its login and logout listeners once called, so each adds the other again.
    private void WaitForLogin()
    {
        GameSparksManager.OnLogin += OnLoggedIn;
    }

    private void OnLoggedIn()
    {
        // Unity's overloaded comparison makes a destroyed manager skip this.
        if (this != null)
        {
            GameSparksManager.onLogout += WaitForLogin;
            RequestUpdate();
        }
    }

    private void OnScriptMessage(ScriptMessage message)
    {
        if (message != null && message.ExtCode == "LOCALIZATION_UPDATED_MESSAGE")
        {
            RequestUpdate();
        }
    }

    private void RequestUpdate()
    {
        if (GameSparksManager.Instance == null)
        {
            return;
        }

        // The current version, or 0 without a table, goes with the request. An answer is kept only
        // if it parses and has a higher version: 5 replaces 4, while 4 or malformed data leaves
        // the table and PlayerPrefs unchanged.
        GameSparksManager.Instance.GetLocalizationData(data != null ? data.Version : 0, json =>
        {
            LocalizationData loaded = Parse(json);
            if (loaded != null && (data == null || loaded.Version > data.Version))
            {
                data = loaded;
                PlayerPrefs.SetString(DataKey, json);
                PlayerPrefs.Save();
                NotifyUpdate();
            }
        });
    }

    private static LocalizationData Parse(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        try
        {
            return LocalizationData.Load(json);
        }
        catch (Exception ex)
        {
            // Malformed JSON is logged and turned into null, so Awake and RequestUpdate fall back
            // instead of throwing.
            Debug.LogError("[LocalizationManager] Bad localization data: " + ex.Message);
            return null;
        }
    }

    private static void NotifyUpdate()
    {
        if (onUpdate != null)
        {
            onUpdate();
        }
    }
}
