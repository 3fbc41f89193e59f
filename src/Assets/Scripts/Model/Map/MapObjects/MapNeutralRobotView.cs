/*
 * Makes a neutral robot follow the player's avatar across the map and offers to let it join the
 * player. Each frame, Update steps the robot toward PlayerAvatar.Instance until it is within
 * distanceStop, resumes when the player moves farther away, and keeps turning it to face the
 * player. Entering its interaction range sends the player location, asks whether to accept the
 * robot, and removes the neutral robot through MapObjectManager.
 */
using UnityEngine;

public class MapNeutralRobotView : MapObjectView, IInteractiveObject
{

    [SerializeField]
    private float moveSpeed = 5.0f;

    [SerializeField]
    private float rotateSpeed = 5.0f;

    /// <summary>
    /// Gap to the player at which the robot stops following, and beyond which it starts again. The
    /// same value both stops and restarts the following.
    /// </summary>
    [SerializeField]
    private float distanceStop = 10.0f;

    private Quaternion rotateFromQuaterion;
    private Quaternion rotateToQuaterion;
    private float rotateNorm;

    private bool isMove;
    private bool isNeedRotation;

    //----------------------------------------------------------------------------------------

    public bool IsMove { get { return isMove; } set { isMove = value; } }

    //----------------------------------------------------------------------------------------

    private void Start()
    {

    }

    /// <summary>
    /// Method Update. Unity callback.
    /// </summary>
    private void Update()
    {
        // Measures the full 3D vector to the avatar, so both the step direction and the facing
        // include any height difference.
        Vector3 distance = PlayerAvatar.Instance.transform.position - transform.position;

        if (isMove)
        {
            Vector3 direction = distance.normalized;
            // The robot moves moveSpeed units per second along the normalized direction, for
            // example 5 × 0.02 = 0.1 units in a 50 fps frame.
            Vector3 addedVector = direction * Time.deltaTime * moveSpeed;
            transform.position = transform.position + addedVector;

            rotateFromQuaterion = transform.rotation;
            rotateToQuaterion = Quaternion.LookRotation(distance); 
            // The turn restarts from the current rotation every frame while the robot moves. Each
            // frame it therefore covers a fraction deltaTime × rotateSpeed of the remaining angle,
            // about 0.1 at 50 fps with the default 5.
            rotateNorm = 0.0f;
            isNeedRotation = true;

            // The stop check uses the distance from before this frame's step.
            if (distance.magnitude <= distanceStop)
            {
                isMove = false;
            }
        }
        else
        {
            if (distance.magnitude > distanceStop)
            {
                isMove = true;
            }
        }

        if(isNeedRotation)
        {
            rotateNorm += Time.deltaTime * rotateSpeed;

            transform.rotation = Quaternion.Lerp(rotateFromQuaterion, rotateToQuaterion, rotateNorm);

            if (rotateNorm >= 1.0f)
            {
                isNeedRotation = false;
                rotateNorm = 0.0f;
            }
        }
    }

    #region IInteractiveObject

    /// <summary>Method OnEnter.</summary>
    public void OnEnterInteract()
    {
        PlayerAvatar.Instance.SendLocationToServer();

        ScreensManager.ShowOneButtonPopup("Join robot", "This robot wants to join you. Accept him?", OnClosePopup, ScreensManager.EPopupLayer.UI);
        // The neutral robot is deleted as soon as the popup opens, before the player answers.
        MapObjectManager.Instance.DeleteNeutralRobot();
    }

    /// <summary>
    /// Method OnClosePopup.
    /// </summary>
    private void OnClosePopup(bool value)
    {
        if (value)
        {
            // Only an accepting answer opens the element assigning screen; declining just closes
            // the popup.
            ScreensManager.ShowScreen(EScreenType.ElementAssigningScreen);
        }
    }

    /// <summary>Method OnLeave.</summary>
    public void OnLeaveInteract()
    {
        PlayerAvatar.Instance.SendLocationToServer();
    }
    #endregion

    /// <summary>
    /// Method OnDeactivate.
    /// </summary>
    public override void OnDeactivate() { }
}
