/*
 * When a trigger collider enters or leaves, looks for an IInteractiveObject on the other object
 * and calls its enter or leave method; objects without one are ignored.
 */
using UnityEngine;

public class Interactor : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        var interObj = other.gameObject.GetComponent<IInteractiveObject>();
        if (interObj != null)
            interObj.OnEnterInteract();
    }

    public void OnTriggerExit(Collider other)
    {
        var interObj = other.gameObject.GetComponent<IInteractiveObject>();
        if (interObj != null)
            interObj.OnLeaveInteract();
    }
}
