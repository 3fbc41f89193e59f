/*
 * An asset that pairs each screen, popup and panel type with its prefab and holds the two HUD
 * prefabs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreensData : ScriptableObject
{
    public List<ScreenData> ScreenPrefabs = new List<ScreenData>();
    public List<PopupData> PopupPrefabs = new List<PopupData>();
    public List<PanelData> PanelPrefabs = new List<PanelData>();
    public GameObject prefabHUD;
    public GameObject prefabBattleHUD;
}

/// <summary>
/// Serializable so that Unity shows and saves these pairs inside the asset's lists.
/// </summary>
[Serializable]
public class ScreenData
{
    public EScreenType ScreenType;
    public GameObject PrefabObject;
}

[Serializable]
public class PopupData
{
    public EPopupType PopupType;
    public GameObject PrefabObject;
}

[Serializable]
public class PanelData
{
    public EPanelType PanelType;
    public GameObject PrefabObject;
}
