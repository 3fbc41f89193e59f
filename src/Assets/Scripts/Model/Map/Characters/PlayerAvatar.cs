/*
 * Moves the player's avatar on the map to follow the GPS location and reports that location to the
 * game server. Once Init has run, every Update reads GPSManager.Instance.CurrentLocation and
 * SetPosition turns it into a map target. SetPosition also sets up a turn toward the new heading,
 * and Update then glides and turns the avatar a little each frame. The server is sent a location
 * when Init runs, whenever the GPS position drifts past distanceForUpdateServerPos from the last
 * one sent, and whenever map objects call the public SendLocationToServer.
 */
using MapzenGo.Helpers;
using MapzenGo.Models;
using UnityEngine;

public class PlayerAvatar : MapAvatar
{
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private float moveThreshold = 2f;

    [SerializeField]
    private float distanceForUpdateServerPos = 200f;

    /// <summary>
    /// Holds the GM.LatLonToMeters value of the last location sent to the server, and is written
    /// only by the private SendLocationToServer.
    /// </summary>
    private Vector2 lastUpdateServerPositionMeters;

    private Vector3 positionFrom;
    private Vector3 positionTo;
    private bool isNeedMove;
    private float speed;

    private float lastTrueAngle;
    private Quaternion rotateFromQuaterion = Quaternion.identity;
    private Quaternion rotateToQuaterion = Quaternion.identity;
    /// <summary>
    /// Runs from 0 to 1 as the lerp parameter of the current turn, and is reset to 0 when a turn
    /// starts or ends.
    /// </summary>
    private float rotateNorm;
    private bool isNeedRotation;

    private bool isInitialized;

    static PlayerAvatar instance;
    public static PlayerAvatar Instance
    {
        get { return instance; }
        private set { instance = value; }
    }

    //----------------------------------------------------------------------------------------

    private void Awake()
    {
        // The first avatar to wake keeps the static reference; any later instance leaves it
        // unchanged.
        if (instance == null)
        {
            instance = this;
        }
    }
    
    private void Update()
    {
        // Before Init the avatar neither follows GPS nor talks to the server.
        if (!isInitialized)
        {
            return;
        }

        Vector2 location = GPSManager.Instance.CurrentLocation;
        SetPosition(location.x, location.y);

        Vector2 locationInMeters = GM.LatLonToMeters(location.x, location.y).ToVector2();

        float differenceServerPosition = (lastUpdateServerPositionMeters - locationInMeters).magnitude;

        // For example, with the default 200 a drift of 250 from the last sent position triggers a
        // send, and that send moves the reference point to here.
        if (differenceServerPosition > distanceForUpdateServerPos)
        {
            SendLocationToServer(location, locationInMeters);
        }

        if (isNeedMove)
        {
            transform.position = Vector3.MoveTowards(transform.position, positionTo, speed * Time.deltaTime);

            // MoveTowards never overshoots, so the avatar settles exactly on positionTo and this
            // check ends the glide.
            if (Vector3.Distance(transform.position, positionTo) <= 0.001)
            {
                isNeedMove = false;
            }
        }

        if (isNeedRotation)
        {
            // With rotationSpeed 2 the turn reaches rotateNorm 1 after about 0.5 s, however wide
            // the angle is.
            rotateNorm += Time.deltaTime * rotationSpeed;

            transform.rotation = Quaternion.Lerp(rotateFromQuaterion, rotateToQuaterion, rotateNorm);

            if (rotateNorm >= 1.0f)
            {
                isNeedRotation = false;
                rotateNorm = 0.0f;
            }
        }
    }

    /// <summary>
    /// Method Init.
    /// </summary>
    public void Init()
    {
        // The flag is set first because the public SendLocationToServer returns early while the
        // avatar is uninitialized.
        isInitialized = true;

        SendLocationToServer();
    }
    
    /// <summary>
    /// Method SendLocationToServer.
    /// </summary>
    public void SendLocationToServer()
    {
        if(isInitialized == false)
        {
            return;
        }

        Vector2 location = GPSManager.Instance.CurrentLocation;
        Vector2 locationInMeters = GM.LatLonToMeters(location.x, location.y).ToVector2();

        SendLocationToServer(location, locationInMeters);
    }

    /// <summary>
    /// Method SendLocationToServer.
    /// </summary>
    private void SendLocationToServer(Vector2 location, Vector2 locationInMeters)
    {
        // The reference point is stored before sending so that Update measures the next drift from
        // this location.
        lastUpdateServerPositionMeters = locationInMeters;
        GameSparksManager.Instance.UpdateLocation(location.x, location.y);
    }

    /// <summary>Method SetRotationAngle.</summary>
    private void SetRotationAngle(float angle)
    {
        lastTrueAngle = angle;

        rotateFromQuaterion = transform.rotation;
        rotateToQuaterion = Quaternion.Euler(0.0f, angle, 0.0f);
        rotateNorm = 0.0f;
        isNeedRotation = true;
    }

    /// <summary> Method SetPosition </summary>
    private void SetPosition(float latitude, float longitude)
    {
        var latlon = GM.LatLonToMeters(latitude, longitude);
        var ground = latlon - TileManager.Instance.CenterInMercator.ToVector2();
        var vector = ground.ToVector3xz();
        vector.y = levelAboveGround;

        var distance = (vector - transform.position).magnitude;
        // For example, with the default threshold of 2 a target 1.5 units away leaves the avatar
        // and its heading unchanged.
        if (distance < moveThreshold)
        {
            return;
        }

        positionFrom = transform.position;
        positionTo = vector;
        // Speed equals the distance, so a glide takes about one second: a target 50 units away
        // moves at 50 units per second.
        speed = distance;

        // Short hops are sped up to at least movementSpeed: with 5 units to go and movementSpeed
        // 10, the glide takes 0.5 s.
        if (speed < movementSpeed)
        {
            speed = movementSpeed;
        }

        // Jumps longer than 200 units, and every move in cheat mode, snap the avatar to the target
        // with no glide.
        if (distance > 200 || Cheat.Instance.IsCheatMode)
        {
            transform.position = vector;
            isNeedMove = false;
        }
        else
        {
            isNeedMove = true;
        }

        var diff = positionTo - positionFrom;
        // Vector3.Angle gives 0 to 180 degrees, and the cross product's sign picks the side. A
        // diff of (1,0,0) gives 90 and (-1,0,0) gives -90. Straight back gives 180, because
        // Mathf.Sign(0) is 1.
        float angle = Vector3.Angle(Vector3.forward, diff) * Mathf.Sign(Vector3.Cross(Vector3.forward, diff).y);
        SetRotationAngle(angle);
    }
}
