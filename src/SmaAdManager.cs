/*
 * Connects a rewarded video ad plugin to the game. Start first subscribes handlers to the plugin's
 * static events, then initializes the plugin with the zone and user IDs and turns on its debug
 * mode. The availability event writes into the static isSmaAdReady flag. A completed video opens
 * the money dialog and adds 10 coins through MoneyManager. Pause and resume are passed on to the
 * plugin.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmaAdManager : MonoBehaviour
{

    //IDはsma_rewards.xlsxに記載
    string zoneId = "YOUR_ZONE_ID";
    string userId = "dummy";

    // 広告のロード成功時に設定するフラグ
    [SerializeField]
    public static bool isSmaAdReady = false;

    // Use this for initialization
    void Awake()
    {

    }

    // Use this for initialization
    void Start () {
        // Handlers are subscribed before Initialize so that events raised during initialization
        // reach them.
        registerCallbackFunc();
        SmaAdVideoPlugin.Instance.Initialize(zoneId, userId);
        SmaAdVideoPlugin.Instance.SetDebug(true);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    //Unityがアクティブ/非アクティブになったときのイベント
    private void OnApplicationPause(bool isPaused)
    {
        // The plugin gets pause and resume calls that follow the app's focus.
        if (isPaused)
            SmaAdVideoPlugin.Instance.onPause();
        else
            SmaAdVideoPlugin.Instance.onResume();
    }

    private void registerCallbackFunc()
    {
        SmaAdVideoPlugin.onSmaAdVideoInitFail += this.SmaAdVideoInitFail;
        SmaAdVideoPlugin.onSmaAdVideoInitSuccess += this.SmaAdVideoInitSuccess;
        SmaAdVideoPlugin.onSmaAdVideoCanPlayVideo += this.SmaAdVideoCanPlayVideo;
        SmaAdVideoPlugin.onSmaAdVideoPlayComplete += this.SmaAdVideoPlayComplete;
        SmaAdVideoPlugin.onSmaAdVideoPlayError += this.SmaAdVideoPlayError;
        SmaAdVideoPlugin.onSmaAdVideoPlayStatus += this.SmaAdVideoPlayStatus;
    }

    //初期化に失敗した時のログ出力
    private void SmaAdVideoInitFail()
    {
        print("SmaAdVideoInitFail");
    }

    //初期化に成功した時
    private void SmaAdVideoInitSuccess()
    {
    }

    //動画ロードの成功・失敗
    private void SmaAdVideoCanPlayVideo (bool canPlay, string userPay, string pay)
    {
        // Every availability event overwrites the flag, whether true or false.
        isSmaAdReady = canPlay;
    }

    //動画の再生終了後に呼ばれるメソッド(報酬処理をここに記述)
    private void SmaAdVideoPlayComplete(){
        GameObject dialogView = GameObject.Find("ManagerObject").GetComponent<CanvasManager>().dialogView;
        DialogManager manager = dialogView.GetComponent<DialogManager> ();
        // The reward comes after the dialog. Because 10 is two or more, getMoney also plays the
        // coin animation.
        manager.showDialog(CommonDefine.dialogType.get_money, null);
        // 10コインゲット
        MoneyManager.getMoney(10);
    }

    //動画再生エラー画面で呼ばれるメソッド(エラーコード別に処理を分ける場合に使用)
    private void SmaAdVideoPlayError(long error)
    {
    }

    //動画再生画面が通信エラー以外で終了されたら呼ばれるメソッド
    private void SmaAdVideoPlayStatus(long status)
    {
    }
}
