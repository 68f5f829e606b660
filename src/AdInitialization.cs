/*
 * Unity startup component. Unless the "Removeads" preference is set, it copies the inspector-set
 * ad unit IDs into static fields of AdsManager and the native ad classes, then starts loading or
 * showing ads from several networks and schedules a loading-screen ad. Either way, it loads the
 * next scene after a delay and applies the default ad settings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdInitialization : MonoBehaviour
{
	[SerializeField]
	private string AdmobBannerIdTop;

	[SerializeField]
	private string AdmobBannerIdBottom;

	[SerializeField]
	private string AdmobBannerIdLeft;

	[SerializeField]
	private string AdmobBannerIdRight;

	[SerializeField]
	private string AdmobInterstitialId;

	[SerializeField]
	private string AdmobNativeExpressIdAtBottomLeft;

	[SerializeField]
	private string AdmobNativeExpressIdAtBottomRight;

	[SerializeField]
	private string AdmobrewardBasedVideoId;

	[SerializeField]
	private string UnityId;

	[SerializeField]
	private string HeyzapId;

	[SerializeField]
	private string AppLovin_sdk_Key;

	[SerializeField]
	private string FacebookBannerId;

	[SerializeField]
	private string FacebookInterstitialId;

	[SerializeField]
	private string FacebookNativeIdLeft;

	[SerializeField]
	private string FacebookNativeIdRight;

	[SerializeField]
	private float loadingtime = 6f;

	/// <summary>
	/// Invoke timers run on scaled time, so resetting the time scale keeps the delayed calls in
	/// Start from stalling if an earlier scene left the game paused.
	/// </summary>
	private void Awake()
	{
		Time.timeScale = 1f;
	}

	private void Start()
	{
		// GetInt returns 0 for a missing key, so ads are set up on a first run.
		if (PlayerPrefs.GetInt("Removeads") == 0)
		{
			AdsManager.AdmobBannerIdTop = AdmobBannerIdTop.Trim();
			AdsManager.AdmobBannerIdLeft = AdmobBannerIdLeft.Trim();
			AdsManager.AdmobBannerIdRight = AdmobBannerIdRight.Trim();
			AdsManager.AdmobBannerIdBottom = AdmobBannerIdBottom.Trim();
			AdsManager.AdmobInterstitialId = AdmobInterstitialId.Trim();
			AdsManager.AdmobNativeExpressIdAtBottomLeft = AdmobNativeExpressIdAtBottomLeft.Trim();
			AdsManager.AdmobNativeExpressIdAtBottomRight = AdmobNativeExpressIdAtBottomRight.Trim();
			AdsManager.AdmobrewardBasedVideoId = AdmobrewardBasedVideoId.Trim();
			AdsManager.FacebookInterstitialId = FacebookInterstitialId.Trim();
			AdsManager.FacebookBannerId = FacebookBannerId.Trim();
			NativeAdTest_Left.FacebookNativeIdLeft = FacebookNativeIdLeft.Trim();
			NativeAdTest_Right.FacebookNativeIdRight = FacebookNativeIdRight.Trim();
			AdsManager.Instance.LoadAdmobInterstitial();
			AdsManager.Instance.LoadAdmobRewardBasedVideo();
			AdsManager.Instance.ShowAdmobLargeBannerAtBottomLeft();
			AdsManager.Instance.ShowAdmobLargeBannerAtBottomRight();
			AdsManager.Instance.InitUnityadd(UnityId.Trim());
			AdsManager.Instance.InitHeyzapAds(HeyzapId.Trim());
			AdsManager.Instance.InitAppLovin(AppLovin_sdk_Key.Trim());
			AdsManager.Instance.LoadAppLovinInterstitial();
			AdsManager.Instance.LoadAppLovinRewardedVideo();
			AdsManager.Instance.LoadVungleDefault();
			AdsManager.Instance.LoadFacebookInterstitial();
			// The loading ad fires two seconds before the scene change. With the default 6, it
			// shows at 4 seconds and the next scene loads at 6.
			Invoke("ShowGameLoading", loadingtime - 2f);
		}
		else
		{
			// Without ads, the splash only waits 2 seconds.
			loadingtime = 2f;
		}
		Invoke("ShowNextLevel", loadingtime);
		AdsTypeAndDefaultSetting.ClassDefaultSetting();
	}

	private void ShowBanner()
	{
	}

	private void ShowNextLevel()
	{
		// Loads the scene right after the current one in build order.
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
	}

	private void ShowGameLoading()
	{
		AdsManager.Instance.ShowGameLoadingAds();
	}
}
