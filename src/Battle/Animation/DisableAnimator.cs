/*
 * Stops a rotating animation. A click, or a direct call to SetCamRotateFalse, clears the
 * Animator's "isRotate" flag and destroys a child Canvas. When DisableAnimatorEvent is called
 * while that flag is off, it disables the Animator and zeroes its rotation one frame later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class DisableAnimator : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Animator animator;

    public void DisableAnimatorEvent()
    {
        if (animator != null && !animator.GetBool("isRotate"))
        {
            StartCoroutine(WaitForEnd());
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SetCamRotateFalse();
    }


    public void SetCamRotateFalse()
    {
        animator.SetBool("isRotate", false);
        // Only the first child Canvas found is destroyed; a later click with none left logs an
        // error.
        var canvase = gameObject.GetComponentInChildren<Canvas>();
        if (canvase)
        {
            GameObject canvas = canvase.gameObject;

            if (canvas != null)
            {
                Destroy(canvas);
            }
        }
        else
        {
            Debug.LogError("No Canvas!");
        }
    }

    IEnumerator WaitForEnd()
    {
        animator.enabled = false;
        
        yield return null;
        
        animator.transform.eulerAngles = Vector3.zero;
    }
}
