/*
 * Holds the PlayerPrefs key names, shared enums and static diary state for the game, and keeps the
 * in-memory diary arrays and the saved open counters in step. SetDiaryStatus must run first: it
 * loads the per-page values into the static arrays that CheckStatus and SetStatus index. It also
 * advances the stored day counter and can raise a dialog or the completion view through objects
 * found under "ManagerObject". The version helpers read the installed package's versionName
 * through Android JNI and turn it into a single integer for comparison.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonDefine : MonoBehaviour {
	// Each Hash Keys
	public static string TRASH_LAST_UPDATE = "trash_last_update";
	public static string TRASH = "user_trash";
	public static string POINT = "user_point";
	public static string ADD_WIDTH = "add_width";
	public static string WIDTH = "status_width";
	public static string MONEY = "user_money";
	public static string LEVEL = "user_level";
	public static string NOMAL_DIARY_OPEN_STATUS = "nomal_diary_status";
	public static string SPECIAL_DIARY_OPEN_STATUS = "special_diary_status";
	public static string TIME = "operating_time";
	public static string TIME_ITEM_AD = "operating_time_itemad";
	public static string DAY = "operating_day";
	public static string TOTAL_DAYS = "operating_total_days";
	public static string GOLD_CAN_COUNT = "gold_can_count";
	public static string GOLD_MOUSE_COUNT = "gold_mouse_count";
	public static string SOUND = "sound_status";
	public static string PUSH = "push_status";
	public static string TUTORIAL = "tutorial_status";
	public static string REVIEW_ENABLE = "review_enable";
	public static string REVIEW_COUNT = "review_count";
	public static string COMPLETE = "complete";
	public static string APPVER = "appver";

	public static float minX, minY, maxX, maxY;

	// 0->閉じている, 1->開いている, 2->既読
	public enum diaryStatus{ close = 0, open, read};
	/// <summary>
	/// The tutorial kind reads and writes the normal diary array, the same as nomal; every other
	/// kind uses the special array.
	/// </summary>
	public enum diaryType{ nomal = 0, special_1, special_2, special_3, special_4, special_5, tutorial };
	public enum dialogType{ open_diary = 0, complete, no_money, get_money, posterAd, flyerAd, balloonAd, bookAd, purchase, notice, tutorial1, tutorial2, tutorial3, welcome, testmode, licence, useItem };
	public enum doubleButtonDialogType{ shortage, review };
	public enum trashType{ scrap = 0, footprint, scratch, sand };

	public static int[] nomalDiaryStatus;
	public static int[] specialDiaryStatus;
	public static int[] nomalDiaryReadingStatus;
	public static int[] specialDiaryReadingStatus;

	public static bool isTutorialMode = false;
	public static bool allNomalDiaryOpend = false;
	public static bool allSpecialDiaryOpend = false;

	/// <summary>
	/// Rebuilds the counters from the per-page keys on each call, so a wrong saved count is
	/// replaced by the recount.
	/// </summary>
	public static void SetDiaryStatus(){
		nomalDiaryStatus = new int[35];
		int allDiaryStatus = 0;
		int allSpecialDiaryStatus = 0;

		// Keys run from "nomal_diary_0" to "nomal_diary_34", which is the zero-based page index
		// that SetStatus writes with diaryPage - 1.
		for(int i = 0; i < nomalDiaryStatus.Length; i++){
			string key = "nomal_diary_" + i.ToString();
			int isOpen = PlayerPrefs.GetInt(key, 0);

			// Calc Status For Menu View
			if(isOpen == 1 || isOpen == 2){
				allDiaryStatus++;
			}

			// Set Status To Save Variable
			nomalDiaryStatus [i] = isOpen;
		}

		// Save Diary Status
		PlayerPrefs.SetInt (NOMAL_DIARY_OPEN_STATUS, allDiaryStatus);

		specialDiaryStatus = new int[5];
		for(int i = 0; i < specialDiaryStatus.Length; i++){
			string key = "special_diary_" + i.ToString();
			int isOpen = PlayerPrefs.GetInt(key, 0);

			// Calc Status For Menu View
			if(isOpen == 1 || isOpen == 2){
				allSpecialDiaryStatus++;
			}

			// Set Status To Save Variable
			specialDiaryStatus [i] = isOpen;
		}

		// Save Diary Status
		PlayerPrefs.SetInt (SPECIAL_DIARY_OPEN_STATUS, allSpecialDiaryStatus);

		int totalDays = PlayerPrefs.GetInt(TOTAL_DAYS, 0);
		int lastDays = PlayerPrefs.GetInt(DAY, 0);
		// This compares only the day of the month, so a new month on the same day number does not
		// add a day.
		if(lastDays != System.DateTime.Now.Day){
			totalDays++;
			PlayerPrefs.SetInt(TOTAL_DAYS, totalDays);

			// The dialog fires only on the call that moves the count to exactly 18, not on later
			// days.
			if(totalDays == 18){
				// Open Specil Diary 3
				GameObject dialogView = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().dialogView;
				DialogManager dialogManager = dialogView.GetComponent<DialogManager> ();
				dialogManager.showDialog (CommonDefine.dialogType.open_diary, diaryType.special_3);
			}
		}

		// 35 normal plus 5 special pages make 40, so this needs every page unlocked.
		if(allSpecialDiaryStatus + allDiaryStatus >= 40){
			PointManager pointManager = GameObject.Find ("ManagerObject").GetComponent<PointManager> ();
			pointManager.showCompletePoint();
		}

	}

	/// <summary>
	/// page is one-based: page 1 reads index 0. A null diaryKind takes the special branch.
	/// SetDiaryStatus must have run, or the arrays are still null.
	/// </summary>
	public static diaryStatus CheckStatus(int page, diaryType? diaryKind){
		int status = 1;

		// Find From Each List
		if(diaryKind == diaryType.nomal || diaryKind == diaryType.tutorial){
			status = nomalDiaryStatus[page - 1];
		}else{
			status = specialDiaryStatus [page - 1];
		}

		// Any stored value other than 1 or 2 is reported as closed.
		if (status == 1) {
			return diaryStatus.open;
		} else if (status == 2) {
			return diaryStatus.read;
		} else {
			return diaryStatus.close;
		}
	}

	/// <summary>
	/// Writes both the static array and the matching PlayerPrefs key, so later CheckStatus calls
	/// and the next SetDiaryStatus agree.
	/// </summary>
	public static void SetStatus(int diaryPage, CommonDefine.diaryType? diaryKind, diaryStatus status) {
		if (diaryKind == CommonDefine.diaryType.nomal || diaryKind == CommonDefine.diaryType.tutorial){
			// 閉じている状態から開いた時だけ開放数を数える
			bool isNewOpen = nomalDiaryStatus [diaryPage - 1] == (int)diaryStatus.close;
			// Save Variable
			nomalDiaryStatus [diaryPage - 1] = (int)status;
			// Save Data
			string savekey = "nomal_diary_" + (diaryPage - 1).ToString();
			PlayerPrefs.SetInt (savekey, (int)status);

			// Changing open to read leaves the counter alone; only the first move out of closed
			// adds one.
			if (isNewOpen) {
				int allDiaryStatus = PlayerPrefs.GetInt(NOMAL_DIARY_OPEN_STATUS, 0); 
				PlayerPrefs.SetInt(NOMAL_DIARY_OPEN_STATUS, (allDiaryStatus + 1));
			}
	
		} else {
			bool isNewOpen = specialDiaryStatus [diaryPage - 1] == (int)diaryStatus.close;
			// Save Variable
			specialDiaryStatus [diaryPage - 1] = (int)status;
			// Save Data
			string savekey = "special_diary_" + (diaryPage - 1).ToString();
			PlayerPrefs.SetInt (savekey, (int)status);

			if (isNewOpen) {
				int allDiaryStatus = PlayerPrefs.GetInt(SPECIAL_DIARY_OPEN_STATUS, 0); 
				PlayerPrefs.SetInt(SPECIAL_DIARY_OPEN_STATUS, (allDiaryStatus + 1));
			}
		}

	}

	public static string GetAppVersion(){
		string appVersion = "1.0.0";
		// For Android
		appVersion = GetAppVersionName_Android();
		return appVersion;
	}

	/// <summary>
	/// Reviewの表示に関する初期処理.
	/// バージョンが変更されていれば, レビューを行っていなくても表示する
	/// </summary>
	public static void CheckLatestVersion(){

		// チュートリアル中は保存のみ
		if(isTutorialMode){
			PlayerPrefs.SetString (REVIEW_ENABLE , GetAppVersion());
			return;
		}
			
		// Both sides become integers so that "1.10.0" ranks above "1.9.0", which a plain string
		// comparison would not give.
		int appVersion = ConvertCompareInteger(GetAppVersion ()); 
		int currentVersion = ConvertCompareInteger(PlayerPrefs.GetString (REVIEW_ENABLE , GetAppVersion ())); 
			
		// The stored value is overwritten only when the installed version is newer; an equal or
		// older version leaves it as it is.
		if (appVersion > currentVersion) {
			PlayerPrefs.SetInt (REVIEW_ENABLE,  0);
		}
			
	}

	/// <summary>
	/// バージョン比較のために変換
	/// </summary>
	/// <returns>The compare integer.</returns>
	private static int ConvertCompareInteger(string bundleVersion)
	{
		// Parts are packed three digits each: "1.2.3" gives ((1)*1000+2)*1000+3 = 1002003, and
		// "2.5" gives 2005000. Parts after the third are ignored, and int.Parse throws on a part
		// that is not a number.
		char[] charArr = {'.'};
		string[] strArr = bundleVersion.Split(charArr);

		// 各桁を3桁ずつに並べる (足りない桁は0)
		int convertVal = 0;
		for (int i = 0; i < 3; i++) {
			convertVal = convertVal * 1000 + (i < strArr.Length ? int.Parse(strArr[i]) : 0);
		}
		return convertVal;
	}

	private static string GetAppVersionName_Android()
	{
		AndroidJavaObject packageInfo = GetPackageInfo();

		string versionName    = packageInfo.Get<string>("versionName");
		return versionName;
	}

	/// <summary>
	/// Goes from UnityPlayer.currentActivity to the application context, then to
	/// PackageManager.getPackageInfo for this app's own package name.
	/// </summary>
	private static AndroidJavaObject GetPackageInfo()
	{
		AndroidJavaClass  player        = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity      = player.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject context       = activity.Call<AndroidJavaObject>("getApplicationContext");
		AndroidJavaObject packageManager= context.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject packageInfo   = packageManager.Call<AndroidJavaObject>("getPackageInfo" , context.Call<string>("getPackageName"), packageManager.GetStatic<int>("GET_ACTIVITIES"));
		return packageInfo;
	}

}
