/*
 * Keeps a single on-screen notice of scheduled server maintenance up to date. Create builds the
 * one instance under the given parent, from the settings prefab when there is one or else from a
 * bare object with a Text child. The static field blocks a second instance until OnDestroy clears
 * it. Every frame Refresh reads the scheduled maintenance and the server time, hides the text
 * outside the alert window and otherwise writes the localized message followed by a countdown.
 */
using System;
using GameSparks.Core;
using Talnotor.Helpers.Localization;
using UnityEngine;
using UnityEngine.UI;

// The notice of a scheduled server maintenance: the server's message and the time left until it begins.
// It shows from Settings.MaintenanceAlertSeconds before the start until the end; one instance at most.
public class MaintenanceAlert : MonoBehaviour
{
    [SerializeField]
    private Text messageText;

    private static MaintenanceAlert instance;

    public static void Create(RectTransform parent)
    {
        // A second call while an instance exists does nothing, even with another parent.
        if (instance != null)
        {
            return;
        }

        Settings settings = TalnotorManager.Instance != null ? TalnotorManager.Instance.IngameSettings : null;
        if (settings != null && settings.MaintenanceAlertPrefab != null)
        {
            instance = Instantiate(settings.MaintenanceAlertPrefab, parent);
        }
        else
        {
            GameObject go = new GameObject("MaintenanceAlert");
            go.transform.SetParent(parent, false);
            instance = go.AddComponent<MaintenanceAlert>();
            GameObject text = new GameObject("messageText");
            text.transform.SetParent(go.transform, false);
            instance.messageText = text.AddComponent<Text>();
        }

        // Activated explicitly so an inactive prefab still shows, then filled at once rather than
        // waiting for the next Update.
        instance.gameObject.SetActive(true);
        instance.Refresh();
    }

    void Update()
    {
        Refresh();
    }

    void OnDestroy()
    {
        // Only the tracked instance clears the field, so Create can build a new one after it is
        // destroyed.
        if (instance == this)
        {
            instance = null;
        }
    }

    private void Refresh()
    {
        if (messageText == null)
        {
            return;
        }

        var maintenance = GameSparksManager.ScheduledMaintenance;
        int alertSeconds = TalnotorManager.Instance != null && TalnotorManager.Instance.IngameSettings != null ? TalnotorManager.Instance.IngameSettings.MaintenanceAlertSeconds : 0;
        DateTime now = GameSparksManager.ServerTime;
        // With start 12:00 and alertSeconds 300 the text shows from 11:55; an end not after the
        // start counts as no end.
        bool visible = maintenance != null && now >= maintenance.MaintenanceStart.AddSeconds(-alertSeconds)
            && (maintenance.MaintenanceEnd <= maintenance.MaintenanceStart || now < maintenance.MaintenanceEnd);

        messageText.gameObject.SetActive(visible);
        if (visible)
        {
            GSData body = maintenance.Message != null ? maintenance.Message.GetGSData("message") : null;
            string text = body != null ? LocalizerHelpers.BuildText(body.BaseData) : string.Empty;
            // Once the start has passed the countdown stays at zero until the end.
            TimeSpan left = now < maintenance.MaintenanceStart ? maintenance.MaintenanceStart - now : TimeSpan.Zero;
            // The hh custom format shows the hours part only, so 90 minutes prints 01:30:00; Trim
            // drops the leading space when there is no message.
            messageText.text = string.Format("{0} {1:hh\\:mm\\:ss}", text, left).Trim();
        }
    }
}
