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
			// The position of the pointer that pressed, also for a second finger.
			OnTap (eventData.position);
		}
	}
}
