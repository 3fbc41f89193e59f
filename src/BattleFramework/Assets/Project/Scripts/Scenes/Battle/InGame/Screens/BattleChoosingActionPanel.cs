using UnityEngine;

public class BattleChoosingActionPanel : MonoBehaviour
{
    public void LockAttack(bool locked)
    {
    }

    public void LockAssist(bool locked)
    {
    }

    public void LockIP(bool locked)
    {
    }
}
