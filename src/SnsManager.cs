/*
 * Shares a diary entry. OnPostTwitter takes the static message and resource path, which must be
 * set before the call. It swaps newlines for spaces and works out the matching PNG name in
 * StreamingAssets. It then copies that file's bytes to a fixed temporary file and passes the file
 * to SocialConnector.Share. OpenLineSticker opens an external page.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SnsManager : MonoBehaviour {

    public static string twitterMsg;
    public static string twitterImgPath;

    // 画像ファイルの拡張子
    private static readonly string ExtensionImage = ".png";

    public RawImage Image;

    public RenderTexture RenderTextureRef;

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnPostTwitter()
    {
        Texture2D tex = Resources.Load(twitterImgPath) as Texture2D;

        string msg = twitterMsg.Replace("\n", " "); // 改行文字がツブやかれてシェアされているためスペースに変更

        string fileName = string.Empty;
        string out_path = string.Empty;

        // パスから画像ファイルの名前のみを抜き出す
        int findIndex = twitterImgPath.IndexOf("canvas_image/diary/nomal/image_open/");
        int spFindIndex = twitterImgPath.IndexOf("canvas_image/diary/special/image_open/");
        // The special folder prefix is checked first. For example,
        // "canvas_image/diary/nomal/image_open/abc" becomes "abc.png". An unknown path falls back
        // to a fixed image name.
        if (spFindIndex != -1)
        {
            fileName = twitterImgPath.Replace("canvas_image/diary/special/image_open/", string.Empty);
            fileName = fileName + ExtensionImage;
        }
        else if (findIndex != -1)
        {
            fileName = twitterImgPath.Replace("canvas_image/diary/nomal/image_open/", string.Empty);
            fileName = fileName + ExtensionImage;
        }
        else
        {
            fileName = "thumb_img_dialy_noimg.png";
        }

        string filePath = Application.streamingAssetsPath + "/" + fileName;

        // 画像の読み込み
        WWW www = new WWW(filePath);
        // The loop spins until loading ends, so the bytes are complete before they are written.
        while (!www.isDone) { }

        // 一時保存できる場所のパスを生成
        out_path = Application.temporaryCachePath + "/" + "twitterImage.png";

        // 画像を指定した場所へ一時保存
        File.WriteAllBytes(out_path, www.bytes);
        // Each share overwrites the same temporary file name.
        www.Dispose();

        // 画像を添付してシェア
        SocialConnector.Share(msg, null, out_path);
    }

    // LINEスタンプを開く
    public void OpenLineSticker() {
        Application.OpenURL("http://line.me/S/sticker/1287893");
    }

}
