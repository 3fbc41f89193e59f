/*
 * Shows the player's level as a localized label and fills a bar with the progress through the
 * current level's XP range.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevelView : MonoBehaviour
{
    [SerializeField] private Text levelText;
    [SerializeField] private Image levelLineImage;


    void Start()
    {

    }


    void Update()
    {

    }

    public void SetLevel(int level, int xpPrev, int xpAll, int xpNext)
    {
        levelText.text = string.Format("{0} {1}", LocalizationManager.GetLocalizedString("screen.playerprofile.level"), level);

        float curXp = xpAll - xpPrev;
        float curXpIncLevel = xpNext - xpPrev;

        // Progress is (xpAll - xpPrev) / (xpNext - xpPrev): with prev 100, all 150 and next 200
        // the bar is half filled.
        levelLineImage.fillAmount = curXp / curXpIncLevel;
    }
}
