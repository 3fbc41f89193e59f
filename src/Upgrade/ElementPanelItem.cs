/*
 * Shows one element's icon and, when selected, a selector tinted with the element's color. A
 * pointer click passes the element type to the callback set through SetOnSelectCallback and plays
 * the click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Talnotor.DataTemplates;

public class ElementPanelItem : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private RectTransform elementIconRoot;
    [SerializeField]
    private Image elementIconImage;
    [SerializeField]
    private Image elementIconBlurImage;
    [SerializeField]
    private GameObject selectorRoot;
    [SerializeField]
    private Image selectorImage;
    [SerializeField]
    private Image selectorBlurImage;
    [SerializeField]
    private EElementType elementType;
    [SerializeField]
    private ElementsSettings elementsSettings;

    private ElementItemClickAction onSelectCallback;
    private bool isSelected;

    public EElementType ElementType { get { return elementType; } }

    private void Start()
    {
        // Icon sprite and glow color come from ElementsSettings for the element set in the
        // inspector.
        this.elementIconImage.sprite = this.elementsSettings.GetSprite(this.elementType);
        this.elementIconBlurImage.color = this.elementsSettings.GetColor(this.elementType);
    }

    private void Update()
    {
    }

    public void SetOnSelectCallback(ElementItemClickAction callback)
    {
        // Only one callback is kept; setting another replaces it.
        this.onSelectCallback = callback;
    }

    public void OnElementClick()
    {
        if (this.onSelectCallback != null)
        {
            // Without a callback, a click does nothing but play the sound.
            this.onSelectCallback(this.elementType);
        }
    }

    public void SetIsSelected(bool value)
    {
        this.isSelected = value;
        this.selectorRoot.SetActive(this.isSelected);

        if (this.isSelected)
        {
            // The selector glow is only recolored when selected; hiding it keeps the last color.
            this.selectorBlurImage.color = this.elementsSettings.GetColor(this.elementType);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        this.OnElementClick();
        // The sound plays after the callback has run.
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1, 1);
    }
}
