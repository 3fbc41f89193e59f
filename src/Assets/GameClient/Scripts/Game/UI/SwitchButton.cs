/*
 * Two-position toggle: the indicator image slides to the left or right end of the background
 * image, and one of two titles is shown. Init stores the callback and applies the default state,
 * and each click flips the state. Both paths report the new state to the callback. Awake resolves
 * the two images from child objects by name, so those children must exist before any state is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public delegate void SwitchButtonAction(SwitchButton.ESwitchButtonState newState);

public class SwitchButton : MonoBehaviour, IPointerClickHandler
{
    //
    //- EDITOR
    [SerializeField]
    private Text                leftTitle,
                                rightTitle;

    [SerializeField]
    protected Text              titleTextOn;
    [SerializeField]
    protected Text              titleTextOff;

    [SerializeField]
    private ESwitchButtonState  defaultState;

    public ESwitchButtonState   CurrentState
    {
        get { return currentState; }
    }
    private ESwitchButtonState  currentState;

    private SwitchButtonAction  onChangeStateCallback;

    private Image               imageBg;
    private Image               switchIndicatorImage; 
    
    //
    // unity methods
    void Awake()
    {
        // Transform.Find with a plain name looks only at direct children, so the background and
        // indicator must be direct children with exactly these names.
        imageBg = transform.Find("ImageBg").GetComponent<Image>();
        switchIndicatorImage = transform.Find("SwitchIndicator").GetComponent<Image>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //
    // methods
    public void Init(SwitchButtonAction changeStateCallback)
    {
        onChangeStateCallback = changeStateCallback;
        // The callback fires for the default state too, so listeners see the initial value.
        SetNewState(defaultState);
    }

    // 
    // Events
    public void OnPointerClick(PointerEventData eventData)
    {
        ChangeState();
    }


    //
    // Private
    private void SetNewState(ESwitchButtonState newState)
    {
        if (newState == ESwitchButtonState.Left)
        {
            SetLeftState();
        }
        else
        {
            SetRightState();
        }

        currentState = newState;
        if (onChangeStateCallback != null)
            onChangeStateCallback(currentState);
    }

    private void ChangeState()
    {
        // Toggles without going through SetNewState but keeps the same order: move the indicator,
        // store the state, then notify.
        if (currentState == ESwitchButtonState.Left)
        {
            SetRightState();
            currentState = ESwitchButtonState.Right;
        }
        else
        {
            SetLeftState();
            currentState = ESwitchButtonState.Left;
        }

        if (onChangeStateCallback != null)
            onChangeStateCallback(currentState);
    }

    private void SetLeftState()
    {
        float swithW = switchIndicatorImage.rectTransform.rect.width;
        float imgBgW = imageBg.rectTransform.rect.width;

        Vector3 pos = switchIndicatorImage.rectTransform.localPosition;
        // Puts the indicator flush with the background's left end: with a 100-wide background and
        // a 40-wide indicator, x is -(50 - 20) = -30.
        pos.x = -(imgBgW / 2.0f - swithW / 2.0f);
        switchIndicatorImage.rectTransform.localPosition = pos;

        // The left state shows the off title; the right state shows the on title.
        titleTextOff.gameObject.SetActive(true);
        titleTextOn.gameObject.SetActive(false);
    }

    private void SetRightState()
    {
        float swithW = switchIndicatorImage.rectTransform.rect.width;
        float imgBgW = imageBg.rectTransform.rect.width;

        Vector3 pos = switchIndicatorImage.rectTransform.localPosition;
        pos.x = (imgBgW / 2.0f - swithW / 2.0f);
        switchIndicatorImage.rectTransform.localPosition = pos;

        titleTextOff.gameObject.SetActive(false);
        titleTextOn.gameObject.SetActive(true);
    }

    #region Enums

    public enum ESwitchButtonState
    {
        Left    = 0,
        Right   = 1
    }

    #endregion
}
