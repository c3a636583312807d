/*
 * Holds the per-platform media IDs set in the inspector, plus static state for the video
 * availability check: the status of the last request and an out-of-stock flag.
 */
using UnityEngine;

public class MaioManager : MonoBehaviour {
    public const string MEDIA_ID = "";
    public string Android_MediaId;			// Andoroid用のメディアID
    public string ios_MediaId;				// iOS用のメディアID

    // maio動画再生可能か取得した際のステータス
    public enum Status {
        request,			// リクエスト中
        succcsess,			// 成功
        failed,				// 失敗
    }
    public static Status maioStatus;

    // ストック切れフラグ
    public static bool noStock = false;

    void Start() {
        string platform = "unexpected_platform";
    }
}
