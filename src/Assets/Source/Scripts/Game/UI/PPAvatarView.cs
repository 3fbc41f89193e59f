/*
 * Turns the model root about its local vertical axis while the user drags, one degree for each
 * unit of horizontal drag delta.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PPAvatarView : MonoBehaviour, IDragHandler
{
	[SerializeField] private GameObject modelRoot;

	void Start()
	{
	}


	void Update()
	{
	}

	public void OnDrag(PointerEventData eventData)
	{
		Quaternion rotation = modelRoot.transform.localRotation;
		Vector3 eulerAngles = rotation.eulerAngles;
		eulerAngles.y -= eventData.delta.x;
		rotation.eulerAngles = eulerAngles;
		modelRoot.transform.localRotation = rotation;
	}
}
