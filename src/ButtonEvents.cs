/*
 * Turns a press on the object into repeated calls of Callback while the left mouse button stays
 * down inside the rect, speeding up the longer it is held, and plays a clip each time Callback
 * returns true. A pointer-down starts the Pressing coroutine, replacing any that is still running,
 * and the loop itself ends on release or when the pointer leaves the rect. The added AudioSource
 * follows MuteButton's mute state from Start until OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonEvents : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public event Func<bool> Callback;
    [SerializeField]
    private RectTransform rect;
    [SerializeField]
    private AudioClip callbackSound;

    private AudioSource _audioSource;

    Coroutine pressCoroutine;

    void Start ()
    {
        _audioSource = gameObject.AddComponent<AudioSource>();
        MuteButton.OnSoundChange += ToggleSound;

        if (MuteButton.IsMuted())
        {
            _audioSource.volume = 0f;
        }
    }

    private void OnDestroy()
    {
        MuteButton.OnSoundChange -= ToggleSound;
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        StartPress();
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
    }

    private void StartPress()
    {
        StopPress();
        pressCoroutine = StartCoroutine(Pressing());
    }

    private void StopPress()
    {
        if (pressCoroutine != null)
        {
            StopCoroutine(pressCoroutine);
        }
    }

    private Rect GetRect()
    {
        Vector3[] corners = new Vector3[4];
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so the width comes
        // from corners 0 and 3 and the height from corners 3 and 2.
        rect.GetWorldCorners(corners);
        float x = corners[0].x;
        float y = corners[0].y;
        float width = corners[3].x - corners[0].x;
        float height = corners[2].y - corners[3].y;
        
        return new Rect(x,y,width,height);
    }

    private bool IsInBounds(Vector2 point)
    {
        return GetRect().Contains(point);
    }

    private void ToggleSound(bool muted)
    {
        if (muted)
        {
            _audioSource.volume = 0f;
        }
        else
        {
            _audioSource.volume = 1f;
        }
    }

    IEnumerator Pressing()
    {
        int index = 0;
        // These are the waits between calls: with a steady hold Callback runs at 0, 0.5, 0.75 and
        // 0.85 seconds, then with a zero wait from then on, since the index stays on the last
        // entry.
        float[] durations = new float[4] {0.5f, 0.25f, 0.1f, 0f};

        while (Input.GetMouseButton(0) && IsInBounds(Input.mousePosition))
        {
            if (Callback() && _audioSource != null)
            {
                _audioSource.PlayOneShot(callbackSound);
            }

            yield return new WaitForSecondsRealtime(durations[index]);

            index++;

            if (index >= durations.Length)
            {
                index = durations.Length - 1;
            }
        }
    }
}
