/*
 * One slot on the leave/take screen. It holds at most one RobotsListItem made from a prefab under
 * itemRoot and hides the empty-slot visuals while filled. Clicks are reported to the owner's
 * callback with the slot and its robot, which is null when the slot is empty. While highlighted,
 * the ring spins every frame, and its angle can be read and used as a start angle so several slots
 * turn together.
 */
using Talnotor.DataTemplates;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LTRobotSlot : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private GameObject robotItemPrefab;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private GameObject slotRoot;
    [SerializeField]
    private GameObject itemRoot;
    [SerializeField]
    private Image blurRing;
    [SerializeField]
    private Image ring;

    /// <summary>
    /// Null means the slot is empty; IsEmpty and GetRobotData both derive from it.
    /// </summary>
    private RobotsListItem item;
    private Action<LTRobotSlot, Robot> onClickCallback;
    private bool isHighlight;

    /// <summary>
    /// Ring spin speed in degrees per second.
    /// </summary>
    [SerializeField]
    private float ringRotationSpeed = 60;

    public RobotsListItem Item
    {
        get { return item; }
    }

    public bool IsEmpty
    {
        get { return item == null; }
    }

    public bool IsHighlight
    {
        get { return isHighlight; }
    }
    
    private void Start()
    {

    }

	private void Update()
	{
		if (isHighlight)
		{
			var localRot = ring.transform.localRotation;
			var euler = localRot.eulerAngles;
			// The z angle drops by speed times frame time, for example 60 × 0.5 s = 30 degrees.
			euler.z -= Time.deltaTime * ringRotationSpeed;
			localRot.eulerAngles = euler;
			ring.transform.localRotation = localRot;
		}
	}

	public float GetRingRotation()
	{
		// Unity reports Euler angles in the 0 to 360 range.
		return ring.transform.localRotation.eulerAngles.z;
	}

    public void Init(Action<LTRobotSlot, Robot> clickCallback, int slotNumber)
    {
        onClickCallback = clickCallback;
        titleText.text = slotNumber.ToString();
    }

    public void RemoveItem()
    {
        if (IsEmpty == false)
        {
            Destroy(item.gameObject);
            item = null;
        }
        SetIsVisibleSlot(true);
    }

    /// <summary>
    /// A non-null robot reuses the existing item if there is one, and creates one only when the
    /// slot is empty; a null robot empties the slot.
    /// </summary>
    public void UpdateByData(Robot data)
    {
        if (data != null)
        {
            SetIsVisibleSlot(false);
            ShowItem();
        }
        else
        {
            RemoveItem();
            SetIsVisibleSlot(true);
        }

        if (item != null)
        {
            item.UpdateByData(data);
        }
    }

    public Robot GetRobotData()
    {
        if (item == null)
        {
            return null;
        }

        return item.GetRobotData();
    }

    public void Highlight(Color color, float startRingAngle = 0)
    {
        blurRing.color = color;
        var localRot = ring.transform.localRotation;
        var euler = localRot.eulerAngles;
        euler.z = startRingAngle;
        localRot.eulerAngles = euler;
        ring.transform.localRotation = localRot;
        isHighlight = true;
    }

    public void Unhighlight()
    {
        blurRing.color = Color.white;
        // Clearing the highlight resets the ring to no rotation on every axis.
        ring.transform.localRotation = Quaternion.identity;
        isHighlight = false;
    }

    private void CreateItem()
    {
        if (item == null)
        {
            item = Instantiate(robotItemPrefab).GetComponent<RobotsListItem>();
            // The item is parented without keeping world position, then centred and scaled to one
            // inside itemRoot.
            item.transform.SetParent(itemRoot.transform, false);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
        }
    }

    private void ShowItem()
    {
        CreateItem();
        if (item != null)
        {
            item.gameObject.SetActive(true);
        }
    }

    private void HideItem()
    {
        if (item == null)
        {
            return;
        }

        item.gameObject.SetActive(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClickCallback != null)
        {
            Robot robotData = null;
            if (item != null)
            {
                robotData = item.GetRobotData();
            }
            // The owner gets null for an empty slot, which is how it decides between placing and
            // removing a robot.
            onClickCallback(this, robotData);
        }

        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    private void SetIsVisibleSlot(bool value)
    {
        slotRoot.SetActive(value);
    }
}
