/*
 * Keeps the player's coin balance in PlayerPrefs and mirrors it in a UI text, which the static
 * methods then read back as the current balance. Start has to run first, because it fills the
 * static fields that getMoney, useMoney and checkBalanse rely on: the text, the coin sound and the
 * coin animation object. A gain plays a sound, and a gain of two or more also plays an animation.
 * Spending, or checking, more than the balance opens a shortage dialog instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyManager : MonoBehaviour {

	[SerializeField]
	private Text myMoneyObj;

	private static GameObject moneyAnime;
	private static Text myMoney;
	private static AudioClip moneySound;

	// Use this for initialization
	void Start () {
		// This static copy lets the static methods reach the serialized Text without holding an
		// instance.
		myMoney = myMoneyObj;
		moneySound = Resources.Load("Audio/addCoin_se") as AudioClip;
		moneyAnime = GameObject.Find("PursePosition").transform.FindChild("Anime").gameObject;

		// In tutorial mode every Start resets the stored balance to 9 before it is shown.
		if (CommonDefine.isTutorialMode) {
			PlayerPrefs.SetInt(CommonDefine.MONEY, 9);
		}

		myMoney.text = PlayerPrefs.GetInt(CommonDefine.MONEY, 0).ToString();
	}

	// Update is called once per frame
	void Update () {
	
	}
	// 獲得金額を加える
	public static void getMoney(int getMoney) {
		// The balance comes from the displayed text, not from PlayerPrefs. For example, "9" plus
		// 10 is stored and shown as 19.
		int sum = int.Parse(myMoney.text) + getMoney;
		PlayerPrefs.SetInt(CommonDefine.MONEY, sum);
		myMoney.text = sum.ToString ();
		if(getMoney >= 2) {
			Spine.Unity.SkeletonAnimation skeletonAnimation = moneyAnime.GetComponent<Spine.Unity.SkeletonAnimation>();
			Spine.AnimationState spineAnimationState = skeletonAnimation.state;
			spineAnimationState.SetAnimation(0, "get-coin-1", false);
			skeletonAnimation.skeletonDataAsset.Reset();
		}
		SoundManager.instance.PlaySingle(moneySound, SoundManager.soundType.trash);
	}

	// 所持金額から引く
	public static void useMoney(int useMoney) {
		// Nothing is written unless the result stays at zero or above. For example, 9 minus 10
		// gives -1, which shows the dialog and leaves the balance at 9.
		int sum = int.Parse(myMoney.text) - useMoney;
		if (sum < 0) {
			GameObject doubleButtonDialogView = GameObject.Find("ManagerObject").GetComponent<CanvasManager>().doubleButtonDialogView;
			DoubleButtonDialogManager manager = doubleButtonDialogView.GetComponent<DoubleButtonDialogManager>();
			manager.showDialog(CommonDefine.doubleButtonDialogType.shortage);
		} else if(sum >= 0) {
			PlayerPrefs.SetInt(CommonDefine.MONEY, sum);
			myMoney.text = sum.ToString ();
		}
	}

	// 現在の所持金で引けるかどうかのチェック
	public static bool checkBalanse(int useMoney) {
		// Does the same subtraction as useMoney but changes nothing, so callers can check the
		// balance before spending.
		int sum = int.Parse(myMoney.text) - useMoney;
		if (sum < 0) {
			GameObject doubleButtonDialogView = GameObject.Find("ManagerObject").GetComponent<CanvasManager>().doubleButtonDialogView;
			DoubleButtonDialogManager manager = doubleButtonDialogView.GetComponent<DoubleButtonDialogManager>();
			manager.showDialog(CommonDefine.doubleButtonDialogType.shortage);
			return false;
		} else if(sum >= 0) {
			return true;
		} else {
			return false;
		}
	}
}
