/*
 * Asset holding navigation mark options: whether to show distance tips, whether to hide marks
 * within a set distance of the target, and a list pairing map object types and subtypes with an
 * icon, mark prefab and elevation.
 */
using Talnotor.DataTemplates;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = ("Assets/Settings/UI/NavigationSettings"), menuName = "Data/Create navigation settings")]
public class NavigationSettings: ScriptableObject
{
    [System.Serializable]
    public class NavigationData
    {
        public EMapObjectType ObjectType = EMapObjectType.Unknown;
        public Sprite Icon;
        public int SubType;
        public NavigationMark Prefab;
        public float MarkElevation;
    }


    public bool ShowDistanceTips = true;
    public bool HideMarksNearTarget = true;
    public float MarksHideoutDistance = 50;
    public List<NavigationData> TrackingSettings = new List<NavigationData>();
}
