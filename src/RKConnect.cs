/*
 * Runs the connection check only while initConnection on the shared Data Transfer object is false,
 * so it happens once per session on the first page. The coroutine polls WEB.Connection.isSet every
 * frame, showing the error panel in place of the content until it returns true. It then marks the
 * connection as done and logs how long the wait took.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using UnityEngine;

public class RKConnect : MonoBehaviour
{
    private RKDataTransfer dataTransfer;
    public GameObject content;
    public GameObject errorConnection;
    public GameObject loadingCircle;
    public GameObject whitePanel;

    // Use this for initialization
    void Start ()
    {
        dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();

        if (dataTransfer.initConnection == false)
        {
            Fabric.Answers.Answers.LogContentView(contentName: "Bazaarche First Page Views");
            tryConnect();
        }
    }
    // Update is called once per frame
    void Update ()
    {
	    
	}
    public void tryConnect()
    {
        StartCoroutine(checkConnection());
    }

    IEnumerator checkConnection()
    {
        var watch = Stopwatch.StartNew();
        while (!WEB.Connection.isSet())
        {
            content.SetActive(false);
            errorConnection.SetActive(true);
            yield return null;
        }
        errorConnection.SetActive(false);
        content.SetActive(true);
        dataTransfer.initConnection = true;
        watch.Stop();
        UnityEngine.Debug.Log(watch.Elapsed);
        
    }
    public void retry()
    {
        // Reloads the current scene, so Start runs the check again for as long as initConnection
        // is still false.
        Application.LoadLevel (Application.loadedLevelName);
    }
}
