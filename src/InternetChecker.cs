/*
 * Checks internet reachability by resolving a configured host name through DNS and reporting the
 * outcome to a caller-supplied callback, reached through a static instance set in Awake or found
 * in the scene.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Networking;

public class InternetChecker : MonoBehaviour {

    public string hostToCheck = "example.com";

    private static InternetChecker instance;

    public static InternetChecker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<InternetChecker>();

            }
            return instance;
        }

    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Holds the pending callback; after each report it is swapped for a no-op, so each check
    /// reports once.
    /// </summary>
    Action<bool> connectionResult = _ => { };

    public void IsConnected(Action<bool> result)
    {
        connectionResult = result;

        IPAddress[] ipAdd = null;
        try
        {
            ipAdd = Dns.GetHostAddresses(hostToCheck);
        }
        catch (Exception ex)
        {
            connectionResult.Invoke(false);
            // Resetting here means the false report in the next block reaches only the no-op, so
            // the caller hears once.
            connectionResult = _ => { };
            Logger.LogException(ex);
        }

        try
        {
            if (ipAdd != null && ipAdd.Length > 0)
            {
                connectionResult.Invoke(true);
                connectionResult = _ => { };
            }
            else
            {
                connectionResult.Invoke(false);
                connectionResult = _ => { };
            }
        }
        catch(Exception ex)
        {
            connectionResult.Invoke(false);
            connectionResult = _ => { };
            Logger.LogException(ex);
        }

    }

}
