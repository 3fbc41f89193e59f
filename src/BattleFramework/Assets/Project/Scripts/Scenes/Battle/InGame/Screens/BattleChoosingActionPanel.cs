using UnityEngine;
using UnityEngine.UI;

// The actions of the current robot in my turn: attack, assist skill, booster; each locked when it may not be used.
public class BattleChoosingActionPanel : MonoBehaviour
{
    [SerializeField]
    private Button attackButton;
    [SerializeField]
    private Button assistButton;
    [SerializeField]
    private Button instantPowerUpButton;

    public void LockAttack(bool locked)
    {
        attackButton.interactable = !locked;
    }

    public void LockAssist(bool locked)
    {
        assistButton.interactable = !locked;
    }

    public void LockIP(bool locked)
    {
        instantPowerUpButton.interactable = !locked;
    }
}
