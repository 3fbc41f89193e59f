/*
 * Player row with a slide-out set of actions (chat, mute, lock, invite) that raise events with the
 * row's sender. The more button toggles ShownMoreOptions, which plays an animator trigger, records
 * the state, announces opening via onShowMoreOptions, and enables the action buttons only while
 * open. A one-second coroutine blocks further toggles. LockInvite swaps the invite button for a
 * back button that closes the options.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.Extensions;
using Talnotor.DataTemplates;

public class SearchMessageUI : ChatMessageUI {
	[SerializeField]
	protected Animator moreAnim;
	[Space(25)]
	[SerializeField]
	protected Button moreBtn;
	[SerializeField]
	protected Button chatBtn;
    [SerializeField]
    protected Button muteBtn;
    [SerializeField]
    protected Button lockBtn;
    [SerializeField]
    protected Button invtBtn;
    [SerializeField]
    protected Button backBtn;

	public event Action<SearchMessageUI> onShowMoreOptions;
	public event Action<BasePlayerProfile> onChat;
    public event Action<BasePlayerProfile> onMute;
    public event Action<BasePlayerProfile> onLock;
    public event Action<BasePlayerProfile> onInvite;

	private Coroutine lockerTimer = null;

	private bool shownMoreOptions;
    private bool inviteLocked;

    public virtual bool ShownMoreOptions {
        get { return shownMoreOptions; }
        set { 
            // The trigger fires only on a real change and when an animator is assigned, but the
            // state below is applied every time.
            if(shownMoreOptions != value && moreAnim != null) {
                moreAnim.SetTrigger(value ? "show" : "hide");
            }
            SetMoreOptions(value);
        }
    }

    /// <summary>
    /// Rows of this type never count as the local user's message.
    /// </summary>
    public override bool IsMyMessage() { return false; }

    public virtual void LockInvite(bool lck) {
        invtBtn.interactable = !lck;
        inviteLocked = lck;
        // While locked, the invite button is hidden and the back button takes its place.
        invtBtn.gameObject.SetActive(!lck);
        backBtn.gameObject.SetActive(lck);
    }

    public virtual void SetInteractible(bool interactible) {
		chatBtn.interactable = interactible;
        muteBtn.interactable = interactible;
        lockBtn.interactable = interactible;
        // A locked invite stays disabled even when the options open.
        invtBtn.interactable = interactible && !inviteLocked;
    }

    protected void OnMoreBtn() {
        // Ignores presses while the previous toggle's timer is still running.
        if(lockerTimer == null) {
            ShownMoreOptions = !ShownMoreOptions;
            // One second in scaled time; with Time.timeScale at 0 the timer never ends and the
            // button stays blocked.
            lockerTimer = StartCoroutine(ToggleDelayTimer(1, null));
        }
    }

    protected override void Awake () {
		base.Awake();
		moreBtn.onClick.AddListener(OnMoreBtn);
		chatBtn.onClick.AddListener(() => {
			onChat.SafeInvoke(Message.Sender);
		});
        muteBtn.onClick.AddListener(() => {
            onMute.SafeInvoke(Message.Sender);
        });
        lockBtn.onClick.AddListener(() => {
            onLock.SafeInvoke(Message.Sender);
        });
        invtBtn.onClick.AddListener(() => {
            onInvite.SafeInvoke(Message.Sender);
        });
        backBtn.onClick.AddListener(() => {
            ShownMoreOptions = false;
        });
        // Only LockInvite(true) shows the back button.
        backBtn.gameObject.SetActive(false);
	}

    protected virtual void SetMoreOptions(bool moreOp) {
        shownMoreOptions = moreOp;

        if(shownMoreOptions) {
            // Fired only when opening, so listeners learn which row has just opened.
            onShowMoreOptions.SafeInvoke(this);
        }

        SetInteractible(moreOp);
    }

    protected virtual IEnumerator ToggleDelayTimer(float delay, System.Action onTimer) {
        if(delay > 0)
            yield return new WaitForSeconds(delay);
        // Cleared before the callback, so the callback could already start a new toggle.
        lockerTimer = null;
        onTimer.SafeInvoke();
    }
}
