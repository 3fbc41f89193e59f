using System;
using UnityEngine;

// One look of the map, chosen by StylesManager.
[Serializable]
public class MapStyleData
{
    public Material skyboxMaterial;
}
