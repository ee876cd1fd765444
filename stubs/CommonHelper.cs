// Stand-in for the ad service: it logs the placement asked for; no ad is shown or paid.
using UnityEngine;

public class CommonHelper : MonoBehaviour
{
    public enum Placement { Banner, Interstitial }

    public void ShowAd(Placement placement)
    {
        Debug.Log("Ad: " + placement);
    }
}
