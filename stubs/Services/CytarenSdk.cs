// Stand-in for the publisher's ad SDK (CytarenSdk): every reward video counts as watched; other ad requests only print.
using System;
using UnityEngine;

public class CytarenSdk
{
    public static CytarenSdk Instance { get; } = new CytarenSdk();

    public static void PlayVideo(Action callback)
    {
        Debug.Log("CytarenSdk: reward video watched");
        callback();
    }

    public static void PlayFullVideoTime()
    {
        Debug.Log("CytarenSdk: full-screen video requested");
    }

    public static void showToast(string text)
    {
        Debug.Log("toast: " + text);
    }

    public void ShowInterstitial()
    {
        Debug.Log("CytarenSdk: interstitial requested");
    }

    public void OnQuitGame()
    {
        Application.Quit();
    }
}
