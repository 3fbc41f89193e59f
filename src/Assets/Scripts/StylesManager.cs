/*
 * Holds an inspector-set list of map styles and the selected index, which Awake reads from the
 * PlayerPrefs key "style" (default 0); the first instance to wake is the one returned by Get.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StylesManager : MonoBehaviour
{
    private static StylesManager instance;

    [SerializeField]
    protected List<MapStyleData> styles;
    public int currentStyleIndex;

    public static StylesManager Get() { return instance; }

    private void Awake()
    {
        if (instance == null)
            instance = this;
        currentStyleIndex = PlayerPrefs.GetInt("style", 0);
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public MapStyleData GetStyle ()
    {
        return GetStyle(currentStyleIndex);
    }

    public MapStyleData GetStyle (int index)
    {
        // An empty list or an out-of-range index yields null, so callers must handle a missing
        // style.
        if (styles.Count == 0 || index < 0 || index >= styles.Count)
            return null;
        else
            return styles[index];
    }
}
