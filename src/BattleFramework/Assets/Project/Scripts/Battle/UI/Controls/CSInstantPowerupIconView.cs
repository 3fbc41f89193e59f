using UnityEngine;
using UnityEngine.UI;

// The icon of an instant power-up with its count (none shown when unlimited).
public class CSInstantPowerupIconView : MonoBehaviour
{
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Text countText;
    [SerializeField]
    private SkillsSettings skillsSettings;

    public void Init(string itemId, int count)
    {
        iconImage.sprite = skillsSettings.GetInstPwrIcon(itemId);
        countText.gameObject.SetActive(count >= 0);
        countText.text = count.ToString();
    }
}
