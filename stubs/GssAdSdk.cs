// Stand-in for the GssAdSdk ad service: no network and no ads. The network callbacks are left to the
// subclass; MelrovikAds keeps the data it is started with and records and logs each ad asked for.
using System.Collections.Generic;
using UnityEngine;

namespace GssAdSdk
{
    public abstract class GSSNetworkHandlerDelegate : MonoBehaviour
    {
        public abstract void NetworkCallFailure(string errorMsg);
        public abstract void NetworkCallSuccess(string data);
    }

    public static class MelrovikAds
    {
        public static string data;
        public static List<string> requested = new List<string>();

        public static void init(string data)
        {
            MelrovikAds.data = data;
        }

        public static void getInterestitial(string placement)
        {
            requested.Add(placement);
            Debug.Log("ad requested, none shown: " + placement);
        }
    }
}
