/*
 * Screen whose Start and Update are empty; all other behaviour comes from IngameScreen.
 */
using UnityEngine;

public class TutorialScreen : IngameScreen
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}
