/*
 * Fills a map decoration slot with one prop chosen at random from a list of prefabs.
 */
using Talnotor.DataTemplates;
using System.Collections.Generic;
using UnityEngine;

public class MapPropsObjectView : MapObjectView
{

    private void Start()
    {
    }

    /// <summary>Method Init.</summary>
    public void Init(List<GameObject> propsPrefabs)
    {
        // Random.Range with integers excludes its upper bound, so index falls in 0 to Count - 1;
        // the list must not be empty.
        int index = Random.Range(0, propsPrefabs.Count);
        GameObject propsObj = GameObject.Instantiate(propsPrefabs[index]);
        // The prop is a fresh instance that is not pooled. Passing false keeps its local values,
        // which are then reset to unit scale at the slot's origin.
        propsObj.transform.SetParent(transform, false);
        propsObj.transform.localScale = Vector3.one;
        propsObj.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Method OnDeactivate.
    /// </summary>
    public override void OnDeactivate() { }
}
