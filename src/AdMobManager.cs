using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// AdMobの下部バナーとインタースティシャルを管理する.
/// インタースティシャルは常に1つ読み込んでおき, 閉じたら次を読み込む.
/// </summary>
public class AdMobManager : MonoBehaviour {

	// インタースティシャルの読み込み状況
	public enum InterstitialStatus {
		loading,			// 読み込み中
		succcsess,			// 成功
		failed,				// 失敗
	}
	public static InterstitialStatus AdMobInterstitialStatus = InterstitialStatus.loading;

	// バナーの実際の高さ(px). WebViewの下余白に使う
	public static int adActualHeight = 0;

	public string bannerId = "YOUR_ADMOB_BANNER_ID";
	public string interstitialId = "YOUR_ADMOB_INTERSTITIAL_ID";

	// テストモード (テスト端末として広告をリクエストする)
	public bool isTestMode = false;

	private BannerView bannerView;
	private InterstitialAd interstitial;

	void Start () {
		bannerView = new BannerView (bannerId, AdSize.Banner, AdPosition.Bottom);
		bannerView.OnAdLoaded += (sender, args) => {
			adActualHeight = (int)bannerView.GetHeightInPixels ();
			if (isTestMode) {
				DialogManager dialogManager = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().dialogView.GetComponent<DialogManager> ();
				dialogManager.Adsize = "adsize:" + (int)bannerView.GetWidthInPixels () + "x" + adActualHeight;
				dialogManager.showDialog (CommonDefine.dialogType.testmode, null);
			}
		};
		bannerView.LoadAd (createRequest ());

		requestInterstitial ();
	}

	private AdRequest createRequest () {
		AdRequest.Builder builder = new AdRequest.Builder ();
		if (isTestMode) {
			builder.AddTestDevice (AdMobUtility.GetTestDeviceId ());
		}
		return builder.Build ();
	}

	private void requestInterstitial () {
		AdMobInterstitialStatus = InterstitialStatus.loading;
		interstitial = new InterstitialAd (interstitialId);
		interstitial.OnAdLoaded += (sender, args) => AdMobInterstitialStatus = InterstitialStatus.succcsess;
		interstitial.OnAdFailedToLoad += (sender, args) => AdMobInterstitialStatus = InterstitialStatus.failed;
		// 閉じたら次の広告を読み込む
		interstitial.OnAdClosed += (sender, args) => {
			interstitial.Destroy ();
			requestInterstitial ();
		};
		interstitial.LoadAd (createRequest ());
	}

	public void ShowInterstitial () {
		if (interstitial.IsLoaded ()) {
			interstitial.Show ();
		}
	}
}
