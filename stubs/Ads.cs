// Stand-in for the ad network plugin: it keeps the ids it is given and prints each call that would
// load or show an ad; nothing is fetched or shown for real.
using System;
using System.Runtime.CompilerServices;

public class AdsManager
{
    public static string AdmobBannerIdTop, AdmobBannerIdBottom, AdmobBannerIdLeft, AdmobBannerIdRight, AdmobInterstitialId,
        AdmobNativeExpressIdAtBottomLeft, AdmobNativeExpressIdAtBottomRight, AdmobrewardBasedVideoId, FacebookInterstitialId, FacebookBannerId;

    public static AdsManager Instance { get; } = new AdsManager();

    internal static void Print(string argument = "", [CallerMemberName] string call = "") => Console.WriteLine(("Ads: " + call + " " + argument).TrimEnd());

    public void LoadAdmobInterstitial() => Print();
    public void LoadAdmobRewardBasedVideo() => Print();
    public void ShowAdmobLargeBannerAtBottomLeft() => Print();
    public void ShowAdmobLargeBannerAtBottomRight() => Print();
    public void HideAdmobLargeBannerAtBottomLeft() => Print();
    public void HideAdmobLargeBannerAtBottomRight() => Print();
    public void ShowAdmobSmallBannerTopLeft() => Print();
    public void HideAdmobSmallBannerAtTopLeft() => Print();
    public void InitUnityadd(string id) => Print(id);
    public void InitHeyzapAds(string id) => Print(id);
    public void InitAppLovin(string key) => Print(key);
    public void LoadAppLovinInterstitial() => Print();
    public void LoadAppLovinRewardedVideo() => Print();
    public void LoadVungleDefault() => Print();
    public void LoadFacebookInterstitial() => Print();
    public void ShowFacebookInterstitial() => Print();
    public void ShowGameLoadingAds() => Print();
    public void ShowLevelPauseCompleteQuitAds(string adType) => Print(adType);
    public void BackPress1() => Print();
}

public static class AdsTypeAndDefaultSetting
{
    public const string levelFailed = "levelFailed", levelcomplete = "levelcomplete", Pause = "Pause", Quit = "Quit";

    public static void ClassDefaultSetting() => AdsManager.Print();
}

public static class NativeAdTest_Left
{
    public static string FacebookNativeIdLeft;
}

public static class NativeAdTest_Right
{
    public static string FacebookNativeIdRight;
}
