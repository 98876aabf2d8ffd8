// Stand-in for Google Play Games (sign-in, achievements, cloud save) and the AdMob banner. Nothing
// leaves this machine: each call logs one line and remembers what it was handed.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Play Games and banner ads as the game asks for them; here only their state is kept.
/// </summary>
public class GPGSMng : Singleton<GPGSMng>
{
    public bool signedIn;
    public bool bannerShown;
    public List<string> achievements = new List<string>();
    public string cloudData;

    public void InitializeGPGS()
    {
        Debug.Log("[GPGS] initialized");
    }

    public void LoginGPGS()
    {
        signedIn = true;
        Debug.Log("[GPGS] signed in");
    }

    public void AdmobStart()
    {
        Debug.Log("[AdMob] started");
    }

    public void PostAchievement(string id)
    {
        achievements.Add(id);
        Debug.Log("[GPGS] achievement " + id);
    }

    public void AdmobOn()
    {
        bannerShown = true;
        Debug.Log("[AdMob] banner on");
    }

    public void AdmobOff()
    {
        bannerShown = false;
        Debug.Log("[AdMob] banner off");
    }

    /// <summary>Keeps the save string as the cloud's copy.</summary>
    public void SaveToCloud()
    {
        cloudData = Singleton<DataBase>.GetInstance.GameDataToString();
        Debug.Log("[GPGS] saved to cloud: " + cloudData);
    }
}
