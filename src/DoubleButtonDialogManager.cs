/*
 * Drives a two-button dialog whose text and actions depend on the kind passed to showDialog. The
 * kind is kept in a field, so both button handlers act on whichever dialog was shown last, and
 * each hides the dialog first. The review kind disables the cancel button and makes it
 * transparent; its first button opens a store page and stores 2 in REVIEW_ENABLE. The shortage
 * kind offers buying coins or playing an ad video, and it disables the video button when
 * checkAdStock reports no stock.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoubleButtonDialogManager : MonoBehaviour {

	public GameObject dialog;
	public Text mainText;
	public Button cancelButton;

	public Button firstButton;
	public Button secondButton;

	private CommonDefine.doubleButtonDialogType kind;

	// Use this for initialization
	void Start () {
		cancelButton.onClick.AddListener (() => closeView());
		firstButton.onClick.AddListener (() => firstButtonPushed());
		secondButton.onClick.AddListener (() => secondButtonPushed());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void showDialog(CommonDefine.doubleButtonDialogType kind) {
		this.kind = kind;

		switch (kind) {
		case CommonDefine.doubleButtonDialogType.review:
			mainText.text = "いつもお世話してくれてありがとうにゃ。\nレビューしてくれたら嬉しいにゃ。";
			mainText.alignment = TextAnchor.MiddleCenter;
			firstButton.GetComponentInChildren<Text> ().text = "満足しているのでレビューする";
			secondButton.GetComponentInChildren<Text> ().text = "不満があるので評価しない";
			cancelButton.enabled = false;
			cancelButton.GetComponent<Image>().color = new Color(255f,255f,255f,0.0f);
			break;

		case CommonDefine.doubleButtonDialogType.shortage:
			mainText.text = "コインが足りないにゃ！";
			mainText.alignment = TextAnchor.MiddleCenter;
			firstButton.GetComponentInChildren<Text> ().text = "コインを購入する";
			secondButton.GetComponentInChildren<Text> ().text = "CMを見てコインをGETする";
			// Re-enabled on every showing, because an earlier showing may have disabled it and
			// changed its label.
			secondButton.interactable = true;
			// sma stock check
			if (!checkAdStock ()) {
				secondButton.interactable = false;
				Text btnTxt = secondButton.GetComponentInChildren<Text> ();
				btnTxt.text = "CM在庫切れ";
			}

			cancelButton.enabled = true;
			cancelButton.GetComponent<Image>().color = new Color(255f,255f,255f,255f);
			break;

		// Any other kind leaves the texts from the previous showing but still shows the dialog.
		default:
			break;
		}

		dialog.SetActive (true);
	}

	public void closeView() {
		dialog.SetActive (false);
	}

	public void firstButtonPushed() {
		
		dialog.SetActive (false);

		switch (kind) {
		case CommonDefine.doubleButtonDialogType.review:
			// open store Page
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.catdiary");

			// 評価時移動フラグ
			PlayerPrefs.SetInt (CommonDefine.REVIEW_ENABLE, 2);
			break;

		case CommonDefine.doubleButtonDialogType.shortage:
			GameObject.Find("ManagerObject").GetComponent<PurchaseManager>().clickedButton();
			break;
		}
	}

	public void secondButtonPushed() {

		dialog.SetActive (false);

		switch (kind) {
		case CommonDefine.doubleButtonDialogType.review:
			// Refusing the review only closes the dialog. REVIEW_ENABLE was already reset to 0
			// when the dialog was shown.
			break;
		case CommonDefine.doubleButtonDialogType.shortage:

			// SMA AD Play
			SmaAdVideoPlugin.Instance.PlayVideo();
			break;
		}
	}

	/// <summary>
	/// Calls CanPlayVideo and then reads the static SmaAdManager.isSmaAdReady, so the result is
	/// whatever that flag holds right after the call.
	/// </summary>
	private bool checkAdStock() {
		// SMAの広告ストックチェック
		SmaAdVideoPlugin.Instance.CanPlayVideo();
		if ( SmaAdManager.isSmaAdReady )
			return true;

		return false;
	}
}
