/*
 * Polls Application.internetReachability every two seconds and raises OnInternetConnect or
 * OnInternetDisconnect only when the state flips. Because connected starts false, the first
 * reachable poll raises a connect event, while starting offline raises nothing.
 */
using System;
using System.Collections;
using UnityEngine;

public class InternetManager : MonoBehaviour
{
    public event Action OnInternetConnect;
    public event Action OnInternetDisconnect;

    bool connected;

    private void Awake()
    {
        connected = false;
    }

    private void Start()
    {
        StartCoroutine(InternetCheck());
    }

    public bool IsConnected()
    {
        return connected;
    }

    IEnumerator InternetCheck()
    {
        while(true)
        {
            // Reachability only reports that a network is available, not that any server answers.
            bool success = Application.internetReachability != NetworkReachability.NotReachable;

            if (!success)
            {
                if (connected)
                {
                    connected = false;
                    if (OnInternetDisconnect != null)
                        OnInternetDisconnect();
                }
            }
            else if (!connected)
            {
                connected = true;
                if (OnInternetConnect != null)
                    OnInternetConnect();
            }

            yield return new WaitForSeconds(2);
        }
    }
}
