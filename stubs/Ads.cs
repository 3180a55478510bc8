// Stand-in for the mobile ads plug-in's script on the scene's "Admob" object. There is no ad
// network here: ShowInterstitial shows nothing and, as the plug-in's script does when an
// interstitial opens, sends OnInterstitialOpen to the scene's objects.
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public void ShowInterstitial()
    {
        foreach (GameObject go in Engine.objects.ToArray())
            if (go.activeInHierarchy)
                go.SendMessage("OnInterstitialOpen");
    }
}
