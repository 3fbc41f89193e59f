using UnityEngine;

// Shell: the icon of an instant power-up with its count.
public class CSInstantPowerupIconView : MonoBehaviour
{
    public void Init(string itemId, int count)
    {
    }
}
