using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

public class PlayerPlateUI : MonoBehaviour
{
    [SerializeField]
    protected Image profilePic;
    [SerializeField]
    protected Text displayNameText;

    public BasePlayerProfile playerObject { get; protected set; }

    protected virtual void Awake()
    {
    }

    public virtual void Set(BasePlayerProfile player)
    {
        playerObject = player;
        displayNameText.text = player.VisibleName;
        if (player.Icon != null)
        {
            profilePic.sprite = player.Icon;
        }
    }

    public virtual void SetEnabled(bool enabled)
    {
    }
}
