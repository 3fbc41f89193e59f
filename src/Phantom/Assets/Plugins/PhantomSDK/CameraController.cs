/*
 * Keeps a camera trailing a character. Each LateUpdate places the camera along a stored horizontal
 * direction at a distance and height read from animation curves, aims it at the character, adds a
 * pitch offset and scales the character model. UpdateZoom and UpdateRotate only change the
 * normalized values and the direction; the next LateUpdate applies them. The first instance to
 * wake becomes the static Instance. Start caches the character transform and camera that
 * LateUpdate relies on.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject character;
    public Transform characterModelRoot;
    public float zoomSpeed     = 0.5f;
    public float rotateSpeed   = 2f;

    /// <summary>
    /// Normalized inputs to the curves; UpdateZoom keeps them within 0 to 1.
    /// </summary>
    public float distanceNorm = 0.5f;
    public float heightNorm   = 0.5f;

    public float pitchAngle = -15f;

    public AnimationCurve distanceCurve;
    public AnimationCurve heightCurve;
    public AnimationCurve playerModelZoomCurve;

    private Transform characterTransform;
    public Vector3 BehindDirectionVector
    {
        get
        {
            return behindDirectionVector;
        }
    }

    public Camera MainCamera
    {
        get
        {
            return mainCamera;
        }
    }

    private float distance  = 1f;
    private float height    = 1f;
    private Vector3 behindDirectionVector = new Vector3(0, 0, -1);
    
    private float zoomModelNorm = 0.5f;
    private float zoomModelValue = 1f;
    private static CameraController instance;
    
    private Camera mainCamera;
    public static CameraController Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        // Only the first instance registers; later ones leave the static reference unchanged.
        if (instance == null)
            instance = this;
        distance = distanceCurve.Evaluate(distanceNorm);
        height = heightCurve.Evaluate(heightNorm);
    }

	void Start () {
        var skyboxMaterial = StylesManager.Get().GetStyle().skyboxMaterial;
        var skybox = GetComponent<Skybox>();
        if (skyboxMaterial!=null && skybox!=null)
        {
            skybox.material = skyboxMaterial;
        }

        mainCamera = GetComponent<Camera>();
        characterTransform = character.transform;
        // Awake set distance and height only, so a zero-step zoom is needed here to evaluate the
        // model zoom curve as well.
        UpdateZoom(0);
	}

	void LateUpdate () {
        var modelOffset = characterTransform.position + characterTransform.up * height;
        // With the default direction (0,0,-1) and a distance of 2, the camera sits 2 units along
        // +z from the point raised above the character.
        var cameraPosition = modelOffset - behindDirectionVector * distance; 
        transform.position = cameraPosition;

        transform.up = characterTransform.up;
        // Up is set before LookAt so the camera keeps the character's up axis even when the
        // character is tilted.
        transform.LookAt(characterTransform, characterTransform.up);
        var tempRotation = transform.rotation;
        var eulerAngles = tempRotation.eulerAngles;
        // Rotates about the x axis by pitchAngle degrees on top of the LookAt result; the default
        // -15 adds a fixed 15-degree tilt.
        eulerAngles.x += pitchAngle;
        tempRotation.eulerAngles = eulerAngles;
        transform.rotation = tempRotation;

        characterModelRoot.localScale = Vector3.one * zoomModelValue;
    }

    public void UpdateZoom(float diffValue)
    {
        // A diff of 20 with zoomSpeed 0.5 gives 0.1, which is added to all three norms and clamped
        // to 0..1; a negative diff moves them the other way.
        var value = diffValue / 100f * zoomSpeed;
        distanceNorm = Mathf.Clamp(distanceNorm + value, 0f, 1f);
        heightNorm = Mathf.Clamp(heightNorm + value, 0f, 1f);
        zoomModelNorm = Mathf.Clamp(zoomModelNorm + value, 0f, 1f);
        distance = distanceCurve.Evaluate(distanceNorm);
        height = heightCurve.Evaluate(heightNorm);
        zoomModelValue = playerModelZoomCurve.Evaluate(zoomModelNorm);
    }

    public void UpdateRotate(float deltaAngle)
    {
        // Rotates the direction about the world y axis; deltaAngle 10 with rotateSpeed 2 turns it
        // by 20 degrees.
        behindDirectionVector = Quaternion.Euler(0, deltaAngle * rotateSpeed, 0) * behindDirectionVector;
    }

    public void SetRotateNorth()
    {
        // Restores the same direction the field starts with.
        behindDirectionVector = new Vector3(0, 0, -1);
    }
}
