using UnityEngine;
using System.Collections.Generic;
using MapzenGo.Helpers;

/// <summary>
/// MapAvatar manager.
/// General avatars manager
/// </summary>
[DisallowMultipleComponent]
public partial class MapAvatarManager : MonoBehaviour
{
    [SerializeField]
    private Transform avatarParent;

    /// <summary>
    /// avatars dictionary for fast finding by string id (it may be profile id for example)
    /// </summary>
    protected Dictionary<string, MapAvatar> avatars = new Dictionary<string, MapAvatar>();

    /// <summary>
    /// List of avatars prefabs which can be spawned with generic call to SpawnAvatar<T> where T is concrete avatar class
    /// </summary>
    [SerializeField]
    private List<MapAvatar> prefabs = new List<MapAvatar>();
    public static MapAvatarManager Instance { get; protected set; }

    #region public

    /// <summary>
    /// Returns reference to an avatar by it's id if it was placed already, null otherwise
    /// </summary>
    /// <returns>The avatar.</returns>
    /// <param name="id">Identifier.</param>
    public virtual MapAvatar GetAvatar(string id)
    {
        // Returns null for an unknown id. A null id throws, as with any Dictionary key lookup.
        return avatars.ContainsKey(id) ? avatars[id] : null;
    }

    /// <summary>
    /// Public avatar getter via generic argument
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="pos">Position where this avatar shold be moved to</param>
    public virtual T PlaceAvatar<T>(string id, Vector2 pos) where T : MapAvatar
    {
        // pos.y becomes z. The y of 0 is replaced by MapAvatar with its own height.
        return PlaceAvatar<T>(id, new Vector3(pos.x, 0f, pos.y));
    }

    /// <summary>
    /// Public avatar getter via generic argument
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="pos">Position where this avatar shold be moved to</param>
    public virtual T PlaceAvatar<T>(string id, Vector3 pos) where T : MapAvatar
    {
        // A null or empty id never creates an avatar and returns null.
        if(!string.IsNullOrEmpty(id))
        {
            if(avatars.ContainsKey(id))
            {
                // If the stored avatar is of another type, the cast yields null. The existing
                // avatar is then kept, nothing is spawned, and null is returned.
                T targetAvatar = avatars[id] as T;
                if(targetAvatar)
                {
                    // Placement is always instant; only MoveAvatar by id can animate.
                    MoveAvatar(targetAvatar, pos, true);
                    return targetAvatar;
                }
            }
            else
            {
                T targetAvatar = SpawnAvatar<T>(avatarParent);
                if(targetAvatar!=null)
                {
                    // The id is registered only when a prefab of exactly type T exists.
                    avatars.Add(id, targetAvatar);
                    MoveAvatar(targetAvatar, pos, true);
                    return targetAvatar;
                }
            }
        }
        return null;
    }

    public void RemoveAvatar(string id)
    {
        if (avatars.ContainsKey(id))
        {
            // Destroys the Root object, then drops the entry so the id can be placed again.
            Destroy(avatars[id].Root);
            avatars.Remove(id);
        }
    }

    /// <summary>
    /// Moves avatar to new selected position
    /// </summary>
    /// <param name="id">Avatar identifier</param>
    /// <param name="pos">Position to move on world-space basis</param>
    /// <param name="instaMove">If set to <c>true</c>, avatar will move instantly without smoothing</param>
    public virtual void MoveAvatar(string id, Vector3 pos, bool instaMove = false)
    {
        if(avatars.ContainsKey(id))
        {
            // x and z are read as latitude and longitude and converted to Mercator meters.
            // Subtracting the tile centre gives map-local XZ, so TileManager must be initialised
            // first.
            Vector2 a = MapzenGo.Helpers.GM.LatLonToMeters(pos.x, pos.z).ToVector2(); 
            Vector2 b = a - MapzenGo.Models.TileManager.Instance.CenterInMercator.ToVector2();
            pos = b.ToVector3xz();
            
            MoveAvatar(avatars[id], pos, instaMove);
        }
    }

    /// <summary>
    /// Moves avatar to new selected position
    /// </summary>
    /// <param name="id">Avatar identifier</param>
    /// <param name="pos">Position to move on world-space basis</param>
    /// <param name="instaMove">If set to <c>true</c>, avatar will move instantly without smoothing</param>
    public virtual void MoveAvatar(string id, Vector2 pos, bool instaMove = false)
    {
        // Here pos.x is latitude and pos.y is longitude.
        MoveAvatar(id, new Vector3(pos.x, 0f, pos.y), instaMove);
    }

    protected virtual void MoveAvatar(MapAvatar avatar, Vector3 pos, bool instaMove = false)
    {
        avatar.MoveTo(pos, instaMove);
    }

    #endregion

    #region Unity Event

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // remove this manager
            Destroy(this);
        }
    }
    #endregion

    protected virtual T SpawnAvatar<T>(Transform parent) where T : MapAvatar
    {
        // Matching is by exact type, so subclasses of T do not match. The first matching prefab in
        // the list is used.
        MapAvatar prefab = prefabs.Find(IsOfType<T>);
        return prefab != null ? Instantiate(prefab, parent) as T : null;
    }

	private static bool IsOfType<T> (MapAvatar x) where T: MapAvatar {return x.GetType().Equals(typeof(T));}
}
