/*
 * Shows one diary page. setDiary picks the image and text for a page and kind from its
 * open/read/close status, marks an opened page as read, and copies the shown text and image path
 * into SnsManager's share fields. The back button either rebuilds the diary list or, for a page
 * flagged new, may show the review dialog; in tutorial mode it then shows a tutorial dialog, and
 * it always refreshes the badges. CheckComplete compares the two opened-diary counters in
 * PlayerPrefs against thresholds and shows at most one milestone dialog per call. Diary texts come
 * from a built-in comma-separated string, parsed once and cached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class DiaryManager : MonoBehaviour {

	[SerializeField]
	private GameObject diaryView;
	[SerializeField]
	private Text diaryDetail;
	[SerializeField]
	private Image diaryImage;
	[SerializeField]
	private Button backButton;
	[SerializeField]
	private GameObject lineStickerButton;

	/// <summary>
	/// Filled on the first setDiary call. Indices 0–34 hold normal pages 1–35, and the special
	/// texts follow, looked up at page + 34.
	/// </summary>
	private string[] diaryDetailArray;
	/// <summary>
	/// Set by setDiary and read by backView, which uses it to choose between reopening the list and
	/// checking for the review prompt.
	/// </summary>
	private bool isNew;

	// Use this for initialization
	void Awake () {
		// close Menu
		backButton.onClick.AddListener (() => backView ());
	}

	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

	private void backView() {

		// openDiary in DiaryListManager destroyed the list before showing this view, so a return
		// from the list must rebuild it through OpenList.
		if (!isNew) {
			GameObject diaryListView = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().diaryListView;
			DiaryListManager dv = diaryListView.GetComponent<DiaryListManager> ();
			dv.OpenList ();
		}

		diaryView.SetActive (false);

		if(isNew) {
			if (!CommonDefine.isTutorialMode) {
				
				int reviewCount = PlayerPrefs.GetInt (CommonDefine.REVIEW_COUNT, 0);
				int reviewEnable = PlayerPrefs.GetInt (CommonDefine.REVIEW_ENABLE, 0);
				// Only a stored 1 shows the prompt. The default is 0, and the review button in
				// DoubleButtonDialogManager stores 2, so both of those skip it. Both keys are
				// reset to 0 once it is shown.
				if (reviewEnable == 1) {
					// show review dialog
					GameObject doubleButtonDialogView = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().doubleButtonDialogView;
					DoubleButtonDialogManager dm = doubleButtonDialogView.GetComponent<DoubleButtonDialogManager> ();
					dm.showDialog (CommonDefine.doubleButtonDialogType.review);
					// reset reviewCount
					PlayerPrefs.SetInt (CommonDefine.REVIEW_COUNT, 0);

					// reset reviewEnalbe
					PlayerPrefs.SetInt (CommonDefine.REVIEW_ENABLE, 0);
				}
			}
		}

		// This runs whether or not the page was new, so in tutorial mode every back press shows
		// the tutorial3 dialog.
		if (CommonDefine.isTutorialMode) {
			GameObject dialogView = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().dialogView;
			DialogManager dm = dialogView.GetComponent<DialogManager> ();
			dm.showDialog (CommonDefine.dialogType.tutorial3, null);
		}

		// Runs on every back press, after setDiary has already changed the page's status to read.
		BadgeManager.SetBadge();

	}

	/// <summary>
	/// Checks thresholds in order: 20, then 39, then 40. The first pending milestone shows its
	/// dialog and returns, so later ones wait for another call. For example, with a total of 40 and
	/// special_5 still closed, only the special_5 dialog appears on this call.
	/// </summary>
	public void CheckComplete() {
		// complete check

		int nomalKind = PlayerPrefs.GetInt (CommonDefine.NOMAL_DIARY_OPEN_STATUS, 0);
		int specialKind = PlayerPrefs.GetInt (CommonDefine.SPECIAL_DIARY_OPEN_STATUS, 0);
		int totalKind = nomalKind + specialKind;

		if (totalKind >= 20) {
			CommonDefine.diaryStatus specialStatus = CommonDefine.CheckStatus (5, CommonDefine.diaryType.special_5);
			if (specialStatus == CommonDefine.diaryStatus.close) {
				GameObject dialogView = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().dialogView;
				DialogManager dm = dialogView.GetComponent<DialogManager> ();
				dm.showDialog (CommonDefine.dialogType.open_diary, CommonDefine.diaryType.special_5);
				return;
			}
		}

		if (totalKind >= 39) {
			CommonDefine.diaryStatus specialStatus = CommonDefine.CheckStatus (4, CommonDefine.diaryType.special_5);
			if (specialStatus == CommonDefine.diaryStatus.close) {
				GameObject dialogView = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().dialogView;
				DialogManager dm = dialogView.GetComponent<DialogManager> ();
				dm.showDialog (CommonDefine.dialogType.open_diary, CommonDefine.diaryType.special_4);
				return;
			}
		}

		if (totalKind >= 40) {
			// The COMPLETE flag is stored as 1 after the dialog is shown, so the completion dialog
			// appears at most once.
			int complete = PlayerPrefs.GetInt (CommonDefine.COMPLETE, 0);
			if (complete == 0) {
				GameObject dialogView = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().dialogView;
				DialogManager dm = dialogView.GetComponent<DialogManager> ();
				dm.showDialog (CommonDefine.dialogType.complete, null);
				PlayerPrefs.SetInt (CommonDefine.COMPLETE, 1);
				return;
			}
		}

	}
		
	/// <summary>
	/// A negative diaryPage only stores isNew and loads the texts; the view keeps whatever it
	/// showed before.
	/// </summary>
	public void setDiary(int diaryPage, CommonDefine.diaryType? diaryKind, bool isNew) {

		this.isNew = isNew;

		if (diaryDetailArray == null) {
			diaryDetailArray = readCSVData ();
		}

		if (diaryPage >= 0) {

			// open Picture;
			string open_img = diaryImageSource (diaryPage, diaryKind, CommonDefine.CheckStatus (diaryPage, diaryKind));

			Texture2D imgLoad = Resources.Load (open_img) as Texture2D;

			diaryImage.sprite = Sprite.Create (imgLoad, new Rect (0, 0, imgLoad.width, imgLoad.height), Vector2.zero);

			string output_txt;

			// Both open and read show the real content. A closed page gets a hint text and no
			// sticker button.
			if (CommonDefine.CheckStatus (diaryPage, diaryKind) == CommonDefine.diaryStatus.open
				|| CommonDefine.CheckStatus (diaryPage, diaryKind) == CommonDefine.diaryStatus.read) {

				if ((diaryKind == CommonDefine.diaryType.nomal && diaryKind != null) ||
				   (diaryKind == CommonDefine.diaryType.tutorial) && diaryKind != null) {
					// Normal and tutorial pages index from zero, so page 3 reads entry 2. Special
					// pages read entry page + 34, so special page 1 reads entry 35 and page 5
					// reads entry 39. Underscores in an entry become line breaks.
					output_txt = diaryDetailArray [diaryPage - 1].Replace ("_", "\n");
				} else {
					output_txt = diaryDetailArray [diaryPage + 34].Replace ("_","\n");		//special
				}

				diaryDetail.text = output_txt;

				// show LINE Sticker
				if (diaryKind == CommonDefine.diaryType.special_5 && diaryKind != null) {
					lineStickerButton.SetActive (true);
				} else {
					lineStickerButton.SetActive (false);
				}

				// Marks the page read, so the next time the list is built listImageSource hides
				// its new badge.
				CommonDefine.SetStatus (diaryPage, diaryKind, CommonDefine.diaryStatus.read);
			} else {
				lineStickerButton.SetActive (false);
				// Each special kind shows its own hint text for how to unlock it. Any other kind,
				// including nomal and null, gets the generic hint.
				if (diaryKind == CommonDefine.diaryType.special_1 && diaryKind != null) {
					diaryDetail.text = "金の缶詰\n沢山くれたら…\n見せてあげるにゃ";
				} else if (diaryKind == CommonDefine.diaryType.special_2 && diaryKind != null) {
					diaryDetail.text = "金のねずみ\n沢山くれたら…\n見せてあげるにゃ";
				} else if (diaryKind == CommonDefine.diaryType.special_3 && diaryKind != null) {
					diaryDetail.text = "長い間\nお世話してくれたら…\n見せてあげるにゃ";
				} else if (diaryKind == CommonDefine.diaryType.special_4 && diaryKind != null) {
					diaryDetail.text = "とってもたくさん\nご機嫌にしてくれたら\n見せてあげるにゃ";
				} else if (diaryKind == CommonDefine.diaryType.special_5 && diaryKind != null) {
					diaryDetail.text = "たくさん\nご機嫌にしてくれたら\n見せてあげるにゃ";
				} else {
					diaryDetail.text = "お世話してくれたら\n見せてあげるにゃ";
				}
			}

			// for SNS sharing
			SnsManager.twitterMsg = diaryDetail.text;
			// The share fields take whatever was just shown, including the hint text and
			// placeholder image path for a closed page.
			SnsManager.twitterImgPath = open_img;
		}
	}

	/// <summary>
	/// Open and read pages use the normal folder for nomal and tutorial, and the special folder for
	/// every other kind, including null. For example, special page 4 that is read gives
	/// ".../special/image_open/thumb_img_dialy_gole_004".
	/// </summary>
	public string diaryImageSource (int page, CommonDefine.diaryType? diaryKind, CommonDefine.diaryStatus status) {
		string thum_page = page.ToString();
		string thum_image = "";
		string open_img;

		if ( status == CommonDefine.diaryStatus.open || status == CommonDefine.diaryStatus.read ) {
			if ((diaryKind == CommonDefine.diaryType.nomal && diaryKind != null) ||
			   (diaryKind == CommonDefine.diaryType.tutorial) && diaryKind != null) {
				thum_image = "canvas_image/diary/nomal/image_open/thumb_img_dialy_";
			} else {
				thum_image = "canvas_image/diary/special/image_open/thumb_img_dialy_gole_";
			}

			if (thum_page.Length == 1) {
				open_img = thum_image + "00" + thum_page;
			} else if (thum_page.Length == 2) {
				open_img = thum_image + "0" + thum_page;
			} else {
				open_img = thum_image + thum_page;
			}
		} else {
			// Every closed page uses this one placeholder, whatever its kind or number.
			open_img = "canvas_image/diary/thumb_img_dialy_noimg";
		}

		return open_img;
	}

	/// <summary>
	/// The string contains no "\r" or "\n", so lines has one element, and the result is that line
	/// split on commas. Because RemoveEmptyEntries drops empty fields, an empty field would shift
	/// every later index that setDiary relies on.
	/// </summary>
	private string[] readCSVData() {
		// csv File replace
		// cr返還 \r
		// ret返還 \n
		// 返還文字列を区切り文字に指定して区切る

		string list = "はじめまして_わたしタマといいます_よろしくね,今日は_たくさん_お仕事しました,素敵な_プレゼントを_もらいました,ベランダから_帰ってきた服は_ふかふかして好きです,仕方ないから_遊んであげました,ごほうびに新しい_首輪をもらいました,お気に入りの場所ですが_ちょっときついです,すいませんが、取ってもらえないでしょうか,敵が_あらわれました,まいにち掃除しても_また汚れてるので_きれいにしてあげました,あったかくて_気持ち良いんです,後ろをずっとついて_くるやつがいる_次こそ仕留めます,爪は猫のいのち_お手入れは欠かせません,にぼしが腐ってた_明日は新鮮な_猫缶をください,なんで人間は_水に入らせたがるのか_理解できないです,花瓶わったの誰？_って聞いてくる_私、ちがいます,いつか年賀状に_のせてくれますか？,いつもご主人が_どこに行くのか_気になります,得体の知れないなにかが_動き回っています,罠にはまった_最近入り口がちいさく_なってます,寝る場所には_こだわりがあります,目の前にいるのに_なぜか手が届きません,ソファの座り心地は_わるくないです,下から見られると_恥ずかしいです,ライオンは_わたしたちとは_遠い親戚とききました,詰まってないです_遊んでる途中です_本当ですよ…？,今夜はテーブルに_良いベットが_用意されてました,夢中になってたらつい…,たまにやってくる_お部屋が_お気に入りなんです,最近体が重いです,こいつ…パンチしても_ダメージを受けない…？！_手強いです,ひぃいいいぃ！_私の宝物が…_なんでゴミ箱に…？！,かわいいよりかっこいい_って言われたい日も_あるんです,きょうはきぶんが_のりません,新しいお家_良い感じです,猫缶が１、２、３、４…_本当に全部食べて_いいんですかにゃ？,これお気に入りです_ありがとう_ご主人様,意外と長いんだね_って、よく言われます,食事中に_パンが_消えました,わたしがLINEの_スタンプになってるらしい_使ってくださいね,お世話してくれたら見せてあげるにゃ";

		string[] lines = list.Split (new string[] {"\r","\n"}, System.StringSplitOptions.RemoveEmptyEntries);
		char[] delim = {','};

		int maxLine = lines.Length;
		int maxPart = lines [0].Split (delim, System.StringSplitOptions.RemoveEmptyEntries).Length;

		string[] result = new string [0];

		for (int i = 0; i < maxLine; i++) {
			// 一行取得
			for (int j = 0; j < maxPart; j++) {
				result = lines[i].Split (delim, System.StringSplitOptions.RemoveEmptyEntries);
			}
		}

		return result;
	}

}
