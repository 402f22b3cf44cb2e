// Stand-in for the game's ad services (AdCalling, AdCallingHelper, AdsMainManagerController): no ad
// network is rebuilt; each call prints what was asked and keeps it in Host.Log.
using UnityEngine;

public static class AdCalling
{
    public static void showAd(string placement)
    {
        Host.Print("AdCalling.showAd(" + placement + ")");
    }
}

public class AdCallingHelper
{
    public static AdCallingHelper AdCallingHelper_ins = new AdCallingHelper();

    public void HideBigBanner()
    {
        Host.Print("AdCallingHelper.HideBigBanner()");
    }
}

public class AdsMainManagerController
{
    public static AdsMainManagerController instance = new AdsMainManagerController();

    public void Load_Banner_Ad()
    {
        Host.Print("AdsMainManagerController.Load_Banner_Ad()");
    }
}
