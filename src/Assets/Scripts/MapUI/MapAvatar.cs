using UnityEngine;
using System.Collections;

/// <summary>
/// Map avatar base class.
/// General avatar instance which can be moved to some position on map
/// </summary>
public class MapAvatar : MonoBehaviour
{
    #region fields
    [SerializeField]
    protected GameObject root;
    protected Coroutine moveRoutine;

    [SerializeField]
    protected float rotationSpeed = 10f, movementSpeed = 7f;

    [SerializeField]
    protected float levelAboveGround = 1.5f;
    #endregion

    #region properties
    /// <summary>
    /// Gets the root gameobject. It's instance of presentational mesh we want to move around the map
    /// </summary>
    /// <value>The root.</value>
    public GameObject Root
    {
        get
        {
            return root;
        }
    }

    /// <summary>
    /// Gets the position.
    /// XZ only, we don't need Y in our case
    /// </summary>
    /// <value>The position.</value>
    public Vector2 Position
    {
        get
        {
            return new Vector2(root.transform.position.x, root.transform.position.z);
        }
    }
    #endregion

    #region public
    /// <summary>
    /// Moves the avatar to selected position
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="instantMove">If set to <c>true</c>, avatar will instantly move to new position without smooth trave</param>
    public virtual void MoveTo(Vector3 pos, bool instantMove = false)
    {
        if(instantMove)
        {
            SetPosition(pos);
        }
        else
        {
            // Only one smooth move may run; a second routine would pull the root toward an older
            // target.
            if (moveRoutine != null)
            {
                StopCoroutine(moveRoutine);
                moveRoutine = null;
            }
            moveRoutine = StartCoroutine(MoveRoutine(pos, movementSpeed));
        }
    }

    private IEnumerator MoveRoutine(Vector3 dstPoint, float spd)
    {
        // Forcing the target height keeps the path horizontal, so the distance check below can
        // reach its threshold even when the caller passed y = 0.
        dstPoint.y = levelAboveGround;
        // Snaps the current height to levelAboveGround before moving, so only the XZ distance is
        // travelled.
        SetPosition(root.transform.position);

        // MoveTowards never overshoots, so the avatar lands on dstPoint and the loop ends. A speed
        // of 0 would keep it running forever.
        while (Vector3.Distance(root.transform.position, dstPoint) > 0.0001)
        {
            // Each step runs at the end of a frame, so the first movement happens in the frame
            // after MoveTo.
            yield return new WaitForEndOfFrame();
            root.transform.position = Vector3.MoveTowards(root.transform.position, dstPoint, spd * Time.deltaTime);
        }
    }

    #endregion

    /// <summary>
    /// Vector2 maps to the map plane: pos.x goes to world x and pos.y to world z.
    /// </summary>
    protected void SetPosition(Vector2 pos)
    {
        SetPosition(new Vector3(pos.x, levelAboveGround, pos.y));
    }

    protected virtual void SetPosition(Vector3 pos)
    {
        // Every placement path forces the height to levelAboveGround.
        pos.y = levelAboveGround;
        root.transform.position = pos;
    }
}
