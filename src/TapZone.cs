using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TapZone : MonoBehaviour, IPointerDownHandler
{
	public event Action<Vector2> OnTap;

	public void OnPointerDown (PointerEventData eventData)
	{
		if (OnTap != null)
		{
			// Sends the mouse position rather than eventData, which for touch is the first touch
			// position.
			OnTap (Input.mousePosition);
		}
	}
}
