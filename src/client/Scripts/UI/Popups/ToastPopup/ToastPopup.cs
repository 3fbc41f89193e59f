/*
 * Toast that fades in on Show and counts hideDelay seconds down in Update; it then plays the
 * fade-out animation, and OnFadeOutAnimEnd hides it.
 */
using UnityEngine;

public class ToastPopup : IngamePopup
{

    [SerializeField]
    private Animator animator;

    private float timeCounter;
    
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // A delay of zero or less never enters this branch, so no fade-out starts. Otherwise the
        // fade-out starts once, on the frame the counter first reaches zero or below.
        if (timeCounter > 0) {
            timeCounter -= Time.deltaTime;
            if (timeCounter <= 0) {
                animator.Play("FadeOutToastAnim");
            }
        }
    }

    private void OnFadeOutAnimEnd() {
        Hide();
    }

    public void Show(float hideDelay = 5f) {
        timeCounter = hideDelay;
        gameObject.SetActive(true);
        animator.Play("FadeInToastAnim");
    }
}
