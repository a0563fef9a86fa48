/*
 * At startup it jumps to scene 1 when the Never flag is set, and starts an analytics session once
 * GoogleAnalyticsV4 exists. It logs the first-open hour only while the FirstTimeSent key is
 * absent.
 */
using UnityEngine;
using System.Collections;
using System;

public class Helper : MonoBehaviour
{
    void Start()
    {
        if (PlayerPrefs.GetInt("Never") == 1)
            Application.LoadLevel(1);
        PlayerPrefs.Save();
        StartCoroutine(StartAnalSession());
        if (!PlayerPrefs.HasKey("FirstTimeSent"))
            AnalManager.LogEvent("Time", "First open hour", DateTime.Now.Hour.ToString());
        PlayerPrefs.SetInt("FirstTimeSent", 1);
    }
    IEnumerator StartAnalSession()
    {
        // Polls every 0.01 s until the analytics singleton appears.
        while (GoogleAnalyticsV4.instance == null)
        {
            yield return new WaitForSeconds(0.01f);
        }
        GoogleAnalyticsV4.instance.StartSession();
    }
    public static int GetCurrentTimestamp() 
	{
		// The result is whole seconds since this fixed UTC instant, truncated to int.
		DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double timestamp = (DateTime.UtcNow - epochStart).TotalSeconds;
		return (int)timestamp;
	}
}
