using System;
using System.Collections.Generic;
using Talnotor.UI;
using UnityEngine;

// Shows the waiting overlays. The global one is counted: each ShowGlobal needs its HideGlobal.
// Overlays come from Settings.WaitingScreens (the first prefab of the asked type); it needs no ScreensManager.
public static class WaitingScreenManager
{
    private static BasicWaitingScreen global;
    private static int globalCount;
    private static readonly List<MonoBehaviour> locals = new List<MonoBehaviour>();

    public static void ShowGlobal()
    {
        ShowGlobal(0f, null, null);
    }

    // onTimeout runs once if the overlay is still shown after timeoutSec seconds.
    public static void ShowGlobal(float timeoutSec, string message, Action onTimeout)
    {
        if (global == null)
        {
            global = (BasicWaitingScreen)Create(typeof(BasicWaitingScreen), null);
            UnityEngine.Object.DontDestroyOnLoad(global.gameObject);
            globalCount = 0;
        }

        globalCount++;
        global.Show();
        global.SetMessage(message);
        global.StartTimeout(timeoutSec, onTimeout);
    }

    public static void HideGlobal()
    {
        if (globalCount > 0)
        {
            globalCount--;
        }

        if (globalCount == 0 && global != null)
        {
            global.Hide();
        }
    }

    public static bool IsShowGlobal()
    {
        return globalCount > 0 && global != null;
    }

    public static IUIScreen ShowLocal(RectTransform parent)
    {
        return ShowLocal(typeof(BasicWaitingScreen), parent);
    }

    // Without a parent the overlay goes to the working canvas, if there is one.
    public static IUIScreen ShowLocal(Type screenType, RectTransform parent)
    {
        Transform root = parent;
        if (root == null && ScreensManager.Instance != null && ScreensManager.Instance.WorkingCanvas != null)
        {
            root = ScreensManager.Instance.WorkingCanvas.transform;
        }

        MonoBehaviour created = Create(screenType, root);
        locals.Add(created);
        IUIScreen screen = (IUIScreen)created;
        screen.Show();
        screen.Init();
        return screen;
    }

    public static void RemoveLocal(Transform parent)
    {
        foreach (MonoBehaviour screen in locals.ToArray())
        {
            if (screen == null || screen.transform.parent == parent)
            {
                RemoveLocal(screen);
            }
        }
    }

    public static void RemoveLocal(MonoBehaviour screen)
    {
        locals.Remove(screen);
        if (screen != null)
        {
            UnityEngine.Object.Destroy(screen.gameObject);
        }
    }

    // A screen type without a prefab is made as a bare object with that component.
    private static MonoBehaviour Create(Type screenType, Transform parent)
    {
        BasicWaitingScreen prefab = null;
        if (TalnotorManager.Instance != null && TalnotorManager.Instance.IngameSettings != null)
        {
            prefab = TalnotorManager.Instance.IngameSettings.WaitingScreens.Find(x => x != null && screenType.IsInstanceOfType(x));
        }

        if (prefab != null)
        {
            return UnityEngine.Object.Instantiate(prefab, parent);
        }

        GameObject go = new GameObject(screenType.Name);
        go.transform.SetParent(parent, false);
        return (MonoBehaviour)go.AddComponent(screenType);
    }
}
