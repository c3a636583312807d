/*
 * Shows one modal dialog whose text, image, button label and cancel-button visibility depend on a
 * dialog type, and runs the matching action when the confirm button is pressed. showDialog fills
 * the view and stores dialogType, plus diaryType and openPage for diary dialogs, in fields;
 * enterButtonPushed later reads those fields, so it acts on whichever dialog was configured last.
 * When the CanvasManager view-status check fails, requests are queued and a shared DialogCoroutine
 * is asked to wait; CheckWaitingDialog then replays queued requests one per call once the check
 * passes. Diary dialogs also write diary status, badges and PlayerPrefs counters as a side effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class DialogManager : MonoBehaviour {
  
  /// <summary>
  /// Root object of the dialog; each case in showDialog shows it with SetActive(true), and each
  /// case in enterButtonPushed and closeView hides it.
  /// </summary>
  public GameObject view ;
  public GameObject dialog ;
  public GameObject tapImage ;
  public Text mainText ;
  public Image mainImage ;
  public Image coinImage ;
  public Button enterButton ;
  public Text buttonText ;
  public Button cancelButton ;
  /// <summary>
  /// Written by showDialog only when a dialog is really shown (not when queued), and read by
  /// enterButtonPushed to choose the action.
  /// </summary>
  public CommonDefine.dialogType dialogType ;
  /// <summary>
  /// Assigned only in the open_diary branch, so it keeps the value from the most recent diary
  /// dialog until the next one.
  /// </summary>
  public CommonDefine.diaryType? diaryType ;
  /// <summary>
  /// Must be set by the caller before a useItem dialog: its name is matched against itemTypeArray,
  /// and the Text under its priceImage is parsed as the price.
  /// </summary>
  public ItemButtonObjectController itemType ;
  public AudioClip buttonSound ;
  public AudioClip openSound ;

  /// <summary>
  /// Page chosen when an open_diary dialog is shown; passed to DiaryManager.setDiary when the
  /// player confirms.
  /// </summary>
  private int openPage ;
  /// <summary>
  /// Parallel to itemTypeArray by index: the display name for itemTypeArray[i] is itemNameArray[i],
  /// so the two arrays must keep the same order and length.
  /// </summary>
  private string [] itemNameArray = new string[]
                      { "にぼし" ,"ごはん" , "缶詰" , "金の缶詰","毛糸", "ねこじゃらし" , "ねずみ" , "金のねずみ"} ;
  /// <summary>
  /// Compared with itemType.name in the useItem case; a name with no match leaves the index at 0,
  /// so the first display name is used.
  /// </summary>
  private string [] itemTypeArray = new string[]
                      { "niboshi" , "catfood" , "nekokan" , "gold_nekokan" ,"keito", "neko_jarashi" , "mouse" , "gold_mouse"} ;

  /// <summary>
  /// Appended to the test-mode dialog text.
  /// </summary>
  public string Adsize;
  
  /// <summary>
  /// Wires both buttons once, then creates a new scene-root object hosting the DialogCoroutine;
  /// because timer is static, each DialogManager that runs Start replaces the shared reference.
  /// </summary>
  void Start () {
   
    cancelButton.onClick.AddListener(()=>{
      closeView() ; 
    }) ;

    enterButton.onClick.AddListener(()=>{
      enterButtonPushed() ; 
    }) ;

    var obj = new GameObject( "DialogCoroutine" ) ;

    timer = obj.AddComponent<DialogCoroutine>() ;
    timer.init();

  }

  void Update () {

  }

  /// <summary>
  /// Static, so every DialogManager instance schedules its waits through the same coroutine object.
  /// </summary>
  private static DialogCoroutine timer ;

  /// <summary>
  /// FIFO queue of deferred requests: showDialog appends at the end and CheckWaitingDialog takes
  /// from index 0.
  /// </summary>
  private List<waitingStruct> waitngList = new List<waitingStruct> ( ) ;

  /// <summary>
  /// Holds exactly the two showDialog arguments so a deferred request can be replayed unchanged.
  /// </summary>
  public struct waitingStruct
  {
    public CommonDefine.dialogType dialogType ;
    public CommonDefine.diaryType ? diaryType ;
  }
 
  /// <summary>
  /// Shows at most one queued dialog per call. If the view check passes and the queue is empty it
  /// does nothing; if the check fails it asks the timer for another wait under the "dialog" key
  /// instead of touching the queue.
  /// </summary>
  public void CheckWaitingDialog ( ) {
    CanvasManager canvasManager = 
      GameObject.Find ("ManagerObject").GetComponent <CanvasManager>();
    if ( canvasManager.CheckViewStatus ( ) ) {
      if  ( waitngList.Count > 0 ) {
        // The entry is read before showDialog and removed afterwards; anything showDialog queues
        // goes to the end, so index 0 is still the replayed entry.
        waitingStruct wait = waitngList [ 0 ] ;
        showDialog ( wait.dialogType , wait.diaryType ) ;
        waitngList.RemoveAt ( 0 ) ;
      }
    } else {
      timer.CallWaitForSeconds ( "dialog") ;
    }
  }
  /// <summary>
  /// Either defers the request or configures and shows the view. The cancel button is reset to
  /// enabled and opaque and the coin icon hidden before the switch, so each case only changes them
  /// when it needs something different.
  /// </summary>
  public void showDialog ( CommonDefine.dialogType dialogType , CommonDefine.diaryType ? diaryType = null ) {
     
    CanvasManager canvasManager = 
      GameObject.Find ("ManagerObject").GetComponent <CanvasManager>();
    if ( !canvasManager.CheckViewStatus ( ) ) {
      waitingStruct wait = new waitingStruct ( ) ;
      wait.diaryType = diaryType ;
      wait.dialogType = dialogType ;
      waitngList.Add ( wait ) ;
      // Each deferred request schedules its own wait, so several queued requests produce several
      // wait calls.
      timer.CallWaitForSeconds ( "dialog" ) ;
      return ;
    }
    this.dialogType = dialogType ;

    cancelButton.enabled = true;
    cancelButton.GetComponent<Image> ( ).color  = new Color ( 255f ,255f ,255f ,255f ) ;
    coinImage.enabled = false ;
    switch ( dialogType ) 
    {   
      // Chooses a page, shows its closed thumbnail, then marks that page open in stored status
      // before the player confirms.
      case CommonDefine.dialogType.open_diary :
      
        this.diaryType = diaryType ;
        GameObject diaryView = GameObject.Find ("ManagerObject").GetComponent <CanvasManager>().diaryView ;
        DiaryManager diaryManger = diaryView.GetComponent<DiaryManager>();

        mainText.alignment = TextAnchor.UpperCenter ;
        mainText.text = "新しい日記が開放されました" ; 
        buttonText.text = "日記を開く" ;
        // Tutorial diary always opens page 1, and the cancel button is disabled and made
        // transparent so the player can only proceed by opening the diary.
        if ( diaryType == CommonDefine.diaryType.tutorial ) { 
          cancelButton.enabled = false;
          cancelButton.GetComponent<Image> ( ).color  = new Color ( 255f ,255f ,255f , 0f ) ;
          this.openPage = 1 ;
        } else if ( diaryType == CommonDefine.diaryType.nomal ) { 
          // At a stored count of 35 or more, it only runs the completion check and returns without
          // showing anything; dialogType has already been set to open_diary at this point.
          int openDiaryStatus = PlayerPrefs.GetInt(CommonDefine.NOMAL_DIARY_OPEN_STATUS,0) ;
          if ( openDiaryStatus >= 35 ) {
            diaryManger.CheckComplete ( ) ;
            return ;
          }
          // A random normal page not yet opened or read, from getRandomPage.
          this.openPage = getRandomPage() ;
        } else {
          // Every diaryType other than tutorial and normal is treated as special, with its own
          // stored count and a limit of 5.
          int openDiaryStatus = PlayerPrefs.GetInt(CommonDefine.SPECIAL_DIARY_OPEN_STATUS,0) ;
          if ( openDiaryStatus >= 5 ) {
            diaryManger.CheckComplete ( ) ;
            return ;
          }
          // The special diary's page is the enum's numeric value.
          this.openPage = (int)diaryType ;
        }
        
   
        mainImage.enabled = true ;
        mainImage.transform.localPosition = new Vector3 ( 0f  , 0f, 0f ) ;
        // Thumbnail path for the page; the view is activated only after the sprite is built.
        String source = dialogImageSource ( openPage ,diaryType , false ) ;
        Texture2D tex = Resources.Load ( source ) as Texture2D ;
        mainImage.sprite = Sprite.Create ( tex , new Rect ( 0f , 0f , tex.width , tex.height ) , Vector2.zero );
        SoundManager.instance.PlaySingle(openSound ,SoundManager.soundType.diary) ;

        view.SetActive (true) ;
       
        // Marked open immediately after showing, which is what makes getRandomPage skip this page
        // later.
        CommonDefine.SetStatus ( this.openPage , diaryType , CommonDefine.diaryStatus.open ) ;
        diaryManger.CheckComplete( ) ;
        BadgeManager.SetBadge ( ) ;
        break ;

      case CommonDefine.dialogType.complete :
        cancelButton.enabled = true;
        cancelButton.GetComponent<Image> ( ).color  = new Color ( 255f ,255f ,255f ,255f ) ;
        mainText.text = "おめでとう！\nすべての日記が解放されました\n\n引き続きネコのお世話をして\n遊ぶことができます。" ;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "OK" ;

		mainImage.enabled = false ;
        cancelButton.enabled = true;
        cancelButton.enabled = true;
        cancelButton.GetComponent<Image> ( ).color  = new Color ( 255f ,255f ,255f ,255f ) ;
        cancelButton.GetComponent<Image> ( ).color  = new Color ( 255f ,255f ,255f ,255f ) ;
        view.SetActive (true) ;
        break ;
      case CommonDefine.dialogType.no_money :
        mainText.text = "コインが足りないにゃ！\nお掃除するとお金貯まるよ" ;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "閉じる" ;

        mainImage.enabled = false ;
        view.SetActive (true) ;
        break ;

      case CommonDefine.dialogType.get_money :
        mainText.text = "10コインゲットしたにゃ♪" ;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "閉じる" ;

        mainImage.enabled = false ;
        view.SetActive (true) ;
        break ;

      // The four ad dialogs only set text here; the ad itself or the reward is triggered in
      // enterButtonPushed.
      case CommonDefine.dialogType.posterAd :
        mainText.text = "おすすめの情報が有ります\n覗いてみますか？" ;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "見る" ;

        mainImage.enabled = false ;
        view.SetActive (true) ;
        break;
      case CommonDefine.dialogType.flyerAd :
        mainText.text = "にゃにゃにゃにゃにゃ〜ん\n（おすすめ情報もってきたにゃ）" ;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "見る" ;

        mainImage.enabled = false ;
        view.SetActive (true) ;
        break ;
      case CommonDefine.dialogType.balloonAd :
        mainText.text = "にゃにゃにゃ〜にゃなやにゃ？\n(おなか空いたよ〜\n動画を見るとご飯を買う\nポイントがもらえるよ？)" ;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "見る" ;

        mainImage.enabled = false ;
        view.SetActive (true) ;
        break ;
      case CommonDefine.dialogType.bookAd :
        mainText.text = "おすすめの\n無料マンガアプリがあります。" ;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "見る" ;

        mainImage.enabled = false ;
        view.SetActive (true) ;
        break ;
      case CommonDefine.dialogType.purchase:
        // The coin amount is read from PurchaseManager as a string and concatenated into the
        // message unchanged.
        string addCoins = GameObject.Find ("ManagerObject").GetComponent <PurchaseManager>().AddCoin ;
        mainText.text = addCoins + "コイン 追加するにゃ？\n\n※アプリを一度削除してしまうと\n購入したコインも削除されますので\nご注意ください。" ;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "はい" ;
        
        mainImage.enabled = false ;
        view.SetActive (true) ;
        break ;
      // Only this case turns the coin icon on; the enter handler turns it off again.
      case CommonDefine.dialogType.tutorial1 :
        mainText.text = "お部屋よごしちゃった\n部屋を掃除してほしいにゃ\n\n掃除中にみつけた　　コインは\nご主人様のお財布に入れてあげるにゃ" ;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "お掃除する" ;

        mainImage.enabled = false ;
        cancelButton.enabled = false;
        cancelButton.GetComponent<Image> ( ).color  = new Color ( 255f ,255f ,255f , 0f ) ;
        coinImage.enabled = true ;
        view.SetActive (true) ;
        break ;

       case CommonDefine.dialogType.tutorial2 :
        mainText.text = "ごはんやおもちゃくれると\nうれしいにゃ\n\n「ネコのきもち」が満タンになったら\nネコ日記みせてあげるにゃ" ;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "にぼしをあげる" ;

        mainImage.enabled = false ;
        cancelButton.enabled = false;
        cancelButton.GetComponent<Image> ( ).color  = new Color ( 255f ,255f ,255f , 0f ) ;
        view.SetActive (true) ;
        break ;

      case CommonDefine.dialogType.tutorial3 :
        mainText.text = "条件をクリアしたら\nスペシャル日記を見せてあげるにゃ\n\nコンプリート目指して頑張るにゃ" ;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "OK" ;

        mainImage.enabled = false ;
        cancelButton.enabled = false;
        cancelButton.GetComponent<Image> ( ).color  = new Color ( 255f ,255f ,255f , 0f ) ;
        view.SetActive (true) ;
        break ;

      // Welcome shows a fixed cat image placed 35 units below the position used for diary
      // thumbnails; its confirm action chains straight into tutorial1.
      case CommonDefine.dialogType.welcome :
        mainText.text = "あなたの家に猫がきました\n「ここがお家かにゃ\nこれからよろしくにゃ」" ;
        mainText.alignment = TextAnchor.UpperCenter ;
        buttonText.text = "OK" ;

        //猫の画像を表示させる
        mainImage.enabled = false ;
        mainImage.enabled = true ;
        String souce = "canvas_image/1_thumb_cat_nomal" ;
        Texture2D tex2D = Resources.Load ( souce ) as Texture2D ;
        mainImage.sprite = Sprite.Create ( tex2D , new Rect ( 0f , 0f , tex2D.width , tex2D.height ) , Vector2.zero );
        mainImage.transform.localPosition = new Vector3 ( 0f  , -35f, 0f ) ;

        cancelButton.enabled = false;
        cancelButton.GetComponent<Image> ( ).color  = new Color ( 255f ,255f ,255f , 0f ) ;
        coinImage.enabled = false ;
        view.SetActive (true) ;

        break ;
      case CommonDefine.dialogType.testmode :
				mainText.text =  "テストモードで実行中にゃ\nadmobTestDeviseId:" + AdMobUtility.GetTestDeviceId() +"\n" + Adsize;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "(ΦωΦ)" ;
        
        mainImage.enabled = false ;
        cancelButton.enabled = false;
        cancelButton.GetComponent<Image> ( ).color  = new Color ( 255f ,255f ,255f , 0f ) ;
        view.SetActive (true) ;

        break ;
      case CommonDefine.dialogType.licence :
        mainText.text =  "BGM : MusMus" ;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "OK" ;

        mainImage.enabled = false ;
        cancelButton.enabled = false;
        cancelButton.GetComponent<Image> ( ).color  = new Color ( 255f ,255f ,255f , 0f ) ;
        view.SetActive (true) ;

        break ;
      case CommonDefine.dialogType.useItem :
        int itemTypeId = 0 ;
        // Linear search for the index of the current item's name.
        for ( int i = 0 ; i < itemTypeArray.Length ; i++ ) {
          if ( itemTypeArray[i] == itemType.name ) {
            itemTypeId = i ;
            break ;
          }
        }

SmaAdVideoPlugin.Instance.CanPlayVideo() ;
        mainText.text = itemNameArray [itemTypeId] + "\nを使用しますか？" ;
        mainText.alignment = TextAnchor.MiddleCenter ;
        buttonText.text = "OK" ;

        mainImage.enabled = false ;

        cancelButton.enabled = true;
        cancelButton.GetComponent<Image> ( ).color  = new Color ( 255f ,255f ,255f , 255f ) ;
        view.SetActive (true) ;

        break ;
     default: break ;
   
    }
  }

  /// <summary>
  /// Instantiates the tap-hint prefab under parent with a flickering animation and keeps it in
  /// tapImage so the tutorial handlers can destroy it later. The local position and scale are set
  /// after SetParent, so they are relative to parent.
  /// </summary>
  public void setTapImage ( GameObject parent ,  Vector3 posision ) { 
    
    Vector3 startPosition = new Vector3 ( 1f ,1f ,1f ) ;
    Quaternion rotation = Quaternion.identity ;
    tapImage = Instantiate (Resources.Load("Prefab/TapImage")as GameObject ,startPosition , rotation ) ;
    RectTransform rcTransform = tapImage.GetComponent<RectTransform>() ;

    TapImageController controller = tapImage.GetComponent<TapImageController> ( ) ;
    controller.animeMode = TapImageController.mode.flicker ;
    Transform tf = parent.GetComponent<Transform>();
    tapImage.transform.SetParent ( tf ) ;
    rcTransform.localPosition = posision ;
 
    rcTransform.localScale = new Vector3 (1f ,1f  ,1f ) ;

  }

  /// <summary>
  /// Builds a Resources path to a diary thumbnail, zero-padding the page to three digits: page 7
  /// gives "007", 12 gives "012", 120 gives "120". Normal and tutorial share one folder; every
  /// other value, null included, uses the special folder.
  /// </summary>
  public string dialogImageSource( int page , CommonDefine.diaryType ? diaryKind , bool isOpen ) {
    string pageString = page.ToString ( ) ;
    String source = String.Empty;
    if ( diaryKind == CommonDefine.diaryType.nomal ||
         diaryKind == CommonDefine.diaryType.tutorial ) {
      source = "canvas_image/diary/nomal/image_close/" +
        "thumb_none_img_dialy_" ;
    } else { 
      source = "canvas_image/diary/special/image_close/" +
      "thumb_none_img_dialy_gole_" ;
    }

    String path ;
    if ( pageString.Length == 1 ) { 
      path = source + "00" + pageString;
    } else if ( pageString.Length == 2 ) {
      path = source + "0" + pageString ;
    } else {
      path = source + pageString ;
    }
    return path ;
  }

  /// <summary>
  /// Draws pages until one whose normal-diary status is neither open nor read. The int overload of
  /// Random.Range excludes the maximum, so pages fall in 2 to 35 and page 1 (the tutorial page) is
  /// never chosen.
  /// </summary>
  private int getRandomPage ( ) {
    CommonDefine.diaryStatus checkStatus = CommonDefine.diaryStatus.open ;
    int page = 0 ;
    while ( 
      checkStatus == CommonDefine.diaryStatus.open  
      || checkStatus == CommonDefine.diaryStatus.read ) {
      page = Mathf.RoundToInt ( UnityEngine.Random.Range( 2,36 ) ) ;
      checkStatus = CommonDefine.CheckStatus 
        ( page ,CommonDefine.diaryType.nomal ) ;
    }
    return page ;

  }

  /// <summary>
  /// Runs the confirm action for the dialog type stored by the last showDialog call.
  /// </summary>
  private void enterButtonPushed ( ) {

    switch ( dialogType )
    {   
      case CommonDefine.dialogType.open_diary :
        GameObject diaryView = GameObject.Find ("ManagerObject").GetComponent <CanvasManager>().diaryView ;
        DiaryManager diaryManager = diaryView.GetComponent<DiaryManager> ( ) ;
        // Opens the diary view at the page chosen when the dialog was shown.
        diaryManager.setDiary ( openPage , diaryType , true) ;
        diaryView.SetActive ( true ) ;
        view.SetActive (false) ;
        break;

      case CommonDefine.dialogType.complete :
        PointManager point = 
          GameObject.Find ("ManagerObject").GetComponent <PointManager>();
        point.showCompletePoint ( ) ;
        view.SetActive (false) ;
        break;

      case CommonDefine.dialogType.no_money :
        view.SetActive (false) ;
        break;

      case CommonDefine.dialogType.get_money :
        view.SetActive (false) ;
        break;

      // Hides the dialog before asking the ad manager on the "AdManager" object for an
      // interstitial.
      case CommonDefine.dialogType.posterAd :
        view.SetActive (false) ;
        AdMobManager posterAdmob ; 
        posterAdmob = GameObject.Find ("AdManager").GetComponent<AdMobManager>() ;
        posterAdmob.ShowInterstitial( ) ;
        break;

      case CommonDefine.dialogType.flyerAd :
        view.SetActive (false) ;
        AdMobManager flyerAdmob ;
        flyerAdmob = GameObject.Find ("AdManager").GetComponent<AdMobManager>() ;
        flyerAdmob.ShowInterstitial( ) ;
        break;
        
       case CommonDefine.dialogType.balloonAd :
        SmaAdVideoPlugin.Instance.PlayVideo();
        view.SetActive (false) ;
        break;
        
       case CommonDefine.dialogType.bookAd :
        view.SetActive (false) ;
        // Grants 2 coins, then opens the store page outside the app.
        MoneyManager.getMoney( 2 );
        Application.OpenURL ( "https://play.google.com/store/apps/developer?id=Example+Developer" ) ;
        break;
        
       case CommonDefine.dialogType.purchase :
        GameObject.Find ( "ManagerObject" ).GetComponent <PurchaseManager> ( ).ChargeMoney ( ) ;
        view.SetActive (false) ;
        break;
      
      // Removes any canvas tap hint and creates a sliding hint under the tk2d camera. Example with
      // minX -3, maxX 3, minY -5, maxY 5: x = -3 + 1 = -2 and y = 5 - 2.5 = 2.5, raised to 3.0 by
      // the 0.50 offset.
      case CommonDefine.dialogType.tutorial1 :

        if ( tapImage != null ) { 
          Destroy  ( tapImage ) ;
        }
        GameObject camera =  GameObject.FindWithTag ( "tk2dCamera" ) ;
        Transform tf = camera.GetComponent<Transform>();
        var x =  CommonDefine.minX + CommonDefine.maxX/3 ;
        var y =  CommonDefine.maxY + (CommonDefine.minY/2) ;
        Vector3 startPosition = new Vector3 ( 1f ,1f ,1f ) ;
        Quaternion rotation = Quaternion.identity ;
        GameObject slideTapImage = Instantiate (Resources.Load("Prefab/TapImage_tk2d")as GameObject ,startPosition , rotation ) ;
        RectTransform rcTransform = slideTapImage.GetComponent<RectTransform>() ;

        TapImageController controller = slideTapImage.GetComponent<TapImageController> ( ) ;
        controller.animeMode = TapImageController.mode.slide ;
        slideTapImage.transform.SetParent ( tf ) ;
        rcTransform.localPosition = new Vector3 ( x,y + 0.50f,1f)  ;
     
        rcTransform.localScale = new Vector3 (1f ,1f  ,1f ) ;

        coinImage.enabled = false ;
        view.SetActive (false) ;
        break;

       // Points a tap hint near the food tab, but only if an object named "FoodTab" is found. Its
       // x is mirrored then shifted by 140 and its y lowered by 80: a tab at (200, -300) gives
       // (-60, -380).
       case CommonDefine.dialogType.tutorial2 :

        if ( tapImage != null ) { 
          Destroy  ( tapImage ) ;
        }

        GameObject canvas =  GameObject.Find ( "Canvas" ) ;
        GameObject buttonItemObject = GameObject.Find ( "FoodTab" ) ;
        if ( buttonItemObject != null ) { 
          RectTransform canvasTransform = canvas.GetComponent<RectTransform>();
          Vector3 tapPosition = new Vector3 ( 
              (buttonItemObject.transform.localPosition.x * -1f) + 140f , 
              buttonItemObject.transform.localPosition.y - 80f ,
              1f ) ;
          setTapImage ( canvas , tapPosition ) ;
        }
        view.SetActive (false) ;
        break ;
       // Ends the tutorial both in memory and in PlayerPrefs, so it stays finished on later
       // launches.
       case CommonDefine.dialogType.tutorial3 :

        if ( tapImage != null ) { 
          Destroy  ( tapImage ) ;
        }
        CommonDefine.isTutorialMode = false ;
        PlayerPrefs.SetInt ( CommonDefine.TUTORIAL , 1 ) ;

        view.SetActive (false) ;
        break ;
      case CommonDefine.dialogType.welcome :

        if ( tapImage != null ) { 
          Destroy  ( tapImage ) ;
        }

        // The view is hidden first; showDialog then reactivates it with tutorial1 content, or
        // queues tutorial1 if the view check fails.
        view.SetActive (false) ;
        showDialog ( CommonDefine.dialogType.tutorial1 , null ) ;
        break ;
      case CommonDefine.dialogType.testmode :
        view.SetActive (false) ;
        break ;
      case CommonDefine.dialogType.licence :
        view.SetActive (false) ;
        break ;
      // Hides the dialog, then parses the price from the item's price label; int.Parse throws if
      // that text is not a whole number. Money is taken only when an eating animation starts, or
      // failing that a playing animation starts.
      case CommonDefine.dialogType.useItem :
        view.SetActive (false) ;
        Text itemPrice = this.itemType.priceImage.GetComponentInChildren<Text>() ;
        //お金を持っているなら
        if ( MoneyManager.checkBalanse ( int.Parse(itemPrice.text) ) ) { 
          if ( CatAnimation.EatingAnimation ( this.itemType.name ) ) {
            MoneyManager.useMoney ( int.Parse ( itemPrice.text ) ) ;
            SoundManager.instance.PlaySingle(buttonSound ,SoundManager.soundType.button) ;
            if ( this.itemType.name == "gold_nekokan" ) { 
              // The special diary dialog fires only when the stored count is exactly 5 before the
              // increment: counts 0 to 4 do nothing, 5 shows the dialog and stores 6, and later
              // uses never match again.
              int gold_can_count = PlayerPrefs.GetInt ( CommonDefine.GOLD_CAN_COUNT , 0 ) ;
              if ( gold_can_count == 5 ) { 
                showDialog(CommonDefine.dialogType.open_diary , CommonDefine.diaryType.special_1) ;
              }
              PlayerPrefs.SetInt ( CommonDefine.GOLD_CAN_COUNT , gold_can_count + 1 ) ;
            }
          } else if ( CatAnimation.PlayingAnimation ( this.itemType.name ) ) {
            MoneyManager.useMoney ( int.Parse ( itemPrice.text ) ) ;
            SoundManager.instance.PlaySingle(buttonSound ,SoundManager.soundType.button) ;
            if ( this.itemType.name == "gold_mouse" ) { 
              // Same once-only rule as the gold can, using the gold mouse counter and the second
              // special diary.
              int gold_mouse_count = PlayerPrefs.GetInt ( CommonDefine.GOLD_MOUSE_COUNT , 0 ) ;
              if ( gold_mouse_count == 5 ) { 
                showDialog(CommonDefine.dialogType.open_diary , CommonDefine.diaryType.special_2) ;
              }
              PlayerPrefs.SetInt ( CommonDefine.GOLD_MOUSE_COUNT , gold_mouse_count + 1 ) ;
            }
          }
        }

        break ;
     default: break ;
   
    }
  } 

  /// <summary>
  /// Cancel handler: hides the view without running any confirm action.
  /// </summary>
  private void closeView ( ) {
    view.SetActive (false) ;
  }
}
