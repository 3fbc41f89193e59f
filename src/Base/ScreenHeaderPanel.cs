/*
 * Holds a ScreenHeader and forwards presses of its back button to the public onBack event.
 */
using Talnotor;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScreenHeaderPanel : MonoBehaviour
{
    [SerializeField]
    protected ScreenHeader header;
    [SerializeField]
    protected Button backBtn;

    public ScreenHeader Header { get { return header; } }

    public UnityEvent onBack = new UnityEvent();

    protected virtual void Awake()
    {
        // The listener is added without clearing, so existing listeners on the button still run.
        this.backBtn.onClick.AddListener(() =>
        {
            this.onBack.Invoke();
        });
    }
}
