/*
 * Base plate that shows a player's name and profile picture and keeps the shown profile for
 * subclasses.
 */
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.ProfileIcon;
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
        // The icon comes through a callback and the sprite changes only when the first argument
        // reports success, so a failed lookup leaves the previous picture.
        ProfileIconsManager.Instance.GetIcon(player, (b, s) =>
        {
            if (b)
            {
                profilePic.sprite = s;
            }
        });
    }

    public virtual void SetEnabled(bool enabled)
    {
    }
}
