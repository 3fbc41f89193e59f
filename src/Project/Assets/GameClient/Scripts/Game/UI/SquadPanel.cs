using Talnotor.DataTemplates;
using UnityEngine;

/// <summary>
/// Start and Update are empty. This component adds no behaviour of its own.
/// </summary>
public class SquadPanel : MonoBehaviour
{
    //
    // unity methods
	void Start()
    {
	}
	
	// Update is called once per frame
	void Update()
    {
	}
}
