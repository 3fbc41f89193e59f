using UnityEngine;

/// <summary>
/// Adds no behaviour beyond RobotItem; Start and Update are empty.
/// </summary>
public class CPRobotItem : RobotItem
{
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
