// Stand-in for the ad service's script, which is not rebuilt here: it shows no ad and only says
// that an interstitial was shown.
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public void ShowInterstitial() => Debug.Log("Ad: interstitial shown");
}
