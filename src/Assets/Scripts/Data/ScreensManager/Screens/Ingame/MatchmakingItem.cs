/*
 * A player plate for the matchmaking screen. It switches between two states: a filled state that
 * shows the player's picture, and an awaiting state with a spinning wait image. Set with null
 * clears the player and shows a localized placeholder name. The spin runs in LateUpdate only while
 * isWaiting is on, and SetAwaiting toggles that flag together with the wait container.
 */
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates;

public class MatchmakingItem : PlayerPlateUI
{
    [SerializeField] protected GameObject waitImage;
    [SerializeField] protected GameObject waitContainer;
    [SerializeField] protected GameObject readyMarker;
    protected Coroutine waitRoutine;
    protected bool isWaiting;

    public void SetAwaiting(bool state)
    {
        waitContainer.SetActive(state);
        profilePic.gameObject.SetActive(!state);
        if (state)
            RunWaiting();
        else
            StopWaiting();
    }

    public void SetReady(bool state)
    {
        readyMarker.SetActive(state);
    }

    public override void Set(BasePlayerProfile sps)
    {
        if (sps != null)
            base.Set(sps);
        else {
            playerObject = null;
            displayNameText.text = LocalizationManager.GetLocalizedString("screen.afterbattlerewards.playerxp.title");
        }
    }

    void LateUpdate()
    {
        if (isWaiting)
        {
            var rot = waitImage.transform.localRotation.eulerAngles;
            // The z angle advances toward 360 at 120 degrees per second, so at 60 fps each frame
            // adds 2 degrees and a full turn takes 3 seconds. Reaching 360 wraps it to 0.
            rot.z = Mathf.MoveTowards(rot.z, 360, Time.deltaTime * 120);
            if (rot.z == 360)
                rot.z = 0;
            waitImage.transform.localRotation = Quaternion.Euler(rot);
        }
    }

    protected void RunWaiting()
    {
        isWaiting = true;
    }
    
    protected void StopWaiting()
    {
        isWaiting = false;
    }
    
    protected override void Awake()
    {
        // After the base setup, every plate starts not ready, not awaiting and empty, so it shows
        // nothing until the screen assigns it.
        base.Awake();
        SetReady(false);
        SetAwaiting(false);
        Set(null);
    }
}
