/*
 * Turns touch gestures into camera and location changes each frame. All input is ignored while a
 * screen window is open or the debug panel is visible. A two-finger move zooms and rotates the
 * camera singleton. In cheat mode, a one-finger drag also shifts the GPS location in a direction
 * rotated to match the camera's heading.
 */
using UnityEngine;

public class InputManager : MonoBehaviour 
{
    private Vector3 prevMousePos = Vector2.zero;

	void Start () 
    {
	}

    void Update ()
    {
        if (ScreensManager.Instance.HasOpenedWindows() || (GameData.MyProfile.DebugAllowed && SRDebug.Instance.IsDebugPanelVisible))
            return;

        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.touches[0];
            Touch touchOne = Input.touches[1];
            if ((touchZero.phase == TouchPhase.Moved) || (touchOne.phase == TouchPhase.Moved))
            {
                // Touch gives only the current position and the frame delta, so the previous
                // positions are rebuilt by subtracting the delta.
                Vector2 prevTouchPosZero = touchZero.position - touchZero.deltaPosition;
                Vector2 prevTouchPosOne = touchOne.position - touchOne.deltaPosition;

                float prevTouchDeltaMag = (prevTouchPosZero - prevTouchPosOne).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // Fingers that were 200 px apart and are now 150 px apart give +50; spreading the
                // fingers gives a negative value.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                CameraController.Instance.UpdateZoom(deltaMagnitudeDiff);

                var curAngle = AngleX(touchZero.position, touchOne.position);
                var prevAngle = AngleX(prevTouchPosZero, prevTouchPosOne);
                // DeltaAngle returns the shortest signed difference, so a move from 350 to 10
                // degrees counts as +20 rather than -340.
                var deltaAngle = Mathf.DeltaAngle(prevAngle, curAngle);

                CameraController.Instance.UpdateRotate(deltaAngle);
            }
        }

        if (Cheat.Instance.IsCheatMode)
        {
            if (Input.touchCount == 1)
            {
                var touch = Input.touches[0];
                if (touch.phase == TouchPhase.Moved)
                {
                    // Get movement of the finger since last frame
                    Vector2 dir = touch.deltaPosition.normalized;
                    // Swaps the drag's x and y components before the rotation is applied.
                    dir = new Vector2(dir.y, dir.x);
                    var cameraDir = new Vector2(CameraController.Instance.BehindDirectionVector.x, CameraController.Instance.BehindDirectionVector.z);
                    var angle = Angle(cameraDir, Vector2.up);
                    Vector3 resultDir = new Vector3(dir.x, 0, dir.y);
                    resultDir = Quaternion.Euler(0, angle, 0) * resultDir;
                    dir = new Vector2(resultDir.x, resultDir.z);
                    // A unit direction is scaled to a small fixed step that is added to the
                    // location on every frame the finger moves.
                    dir *= 0.00005f;
                    GPSManager.Instance.CurrentLocation = GPSManager.Instance.CurrentLocation + dir;
                    prevMousePos = Input.mousePosition;
                }
            }
        }
    }

    /// <summary>
    /// Returns the angle of the vector from pos1 to pos2, measured from +x in the range 0 to 360.
    /// Vector2.Angle is unsigned, so the cross product's z value, which equals -diff.y here, picks
    /// the half: diff (0,-1) gives 90, then 360-90 = 270.
    /// </summary>
    private float AngleX(Vector2 pos1, Vector2 pos2)
    {
        Vector2 diff = pos2 - pos1;
        Vector2 newPos = new Vector2(1, 0);
        var angle = Vector2.Angle(diff, newPos);
        var cross = Vector3.Cross(diff, newPos);
        if (cross.z > 0)
            angle = 360 - angle;
        return angle;
    }

    /// <summary>
    /// Measures from pos1 to pos2 directly, with no subtraction. Here cross.z equals pos1.x*pos2.y
    /// - pos1.y*pos2.x; against Vector2.up that is pos1.x, so the default camera vector (0,-1)
    /// gives 180.
    /// </summary>
    private float Angle(Vector2 pos1, Vector2 pos2)
    {
        Vector2 diff = pos1;
        Vector2 newPos = pos2;
        var angle = Vector2.Angle(diff, newPos);
        var cross = Vector3.Cross(diff, newPos);
        if (cross.z > 0)
            angle = 360 - angle;
        return angle;
    }
}
