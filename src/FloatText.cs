/*
 * Shows a text that rises at speed and fades out linearly over duration, then destroys itself.
 */
using TMPro;
using UnityEngine;

public class FloatText : MonoBehaviour
{
	[SerializeField]
	private TextMeshPro text;
	[SerializeField]
	private float duration;
	[SerializeField]
	private float speed;
	
	private float timer;

	private void Start()
	{
		Destroy(gameObject, duration);
	}

	private void Update()
	{
		if (timer < duration) {
			timer += Time.deltaTime;
			// With duration 1, after 0.25 seconds alpha is 0.75.
			float percent = timer / duration;
			text.alpha = 1f - percent;
			transform.position += Vector3.up * speed * Time.deltaTime;
		}
	}

	public void SetText(string value)
	{
		text.text = value;
	}
}
