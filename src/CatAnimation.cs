/*
 * Drives a single cat object. It picks idle, stretch, sleep or walk animations at random, reacts
 * to taps, food and toys with one-shot Spine animations, and keeps the walking cat inside a fenced
 * area. All state is static, so other scripts and the timer coroutines can call the static methods
 * directly. Each animation swaps the SkeletonAnimation's data asset and re-initializes it before
 * naming the clip. When an item or meow animation completes, the Complete handler awards points,
 * clears the busy flag and returns to the idle cycle, whose idle branch schedules the next walk
 * through the shared timer.
 */
using UnityEngine;
using System;
using Spine.Unity;

public class CatAnimation : MonoBehaviour {
	// オブジェクトの動きをストップするフラグ
	static public bool doingItemAnimation = false;
	// オブジェクト
	static public GameObject mainObject;

	// オブジェクトが移動しているか管理するフラグ
	static public bool isObjMoving = false;
	/// <summary>
	/// Speed of a walk: directions are normalized before being multiplied by this, so a walk
	/// velocity has magnitude 1 unless the random direction is zero.
	/// </summary>
	static float moveForce = 1.0f;
	/// <summary>
	/// Shared coroutine runner created in Start; scheduled move starts, move stops and item
	/// cooldowns all go through it, so Start must run before the static methods here are called.
	/// </summary>
	static CoroutineCommon timer;
	public AudioClip meowSound;
	static public AudioClip happySound;
	/// <summary>
	/// Item whose animation is playing, or "none" for a tap meow; OnCompleteSpineItemAnime reads it
	/// to decide on points and cooldown.
	/// </summary>
	static string usingItem = "";

	static public GameObject baloonAd;
	/// <summary>
	/// False while a meow, food or toy animation plays and during the cooldown after an item, so a
	/// second request is refused.
	/// </summary>
	static public bool allowUseItem = true;

	// Use this for initialization
	void Start () {
		// The runner must exist before NomalAnimation at the end of Start, because the idle branch
		// schedules the next walk through it.
		GameObject self = new GameObject ("CoroutineCommon");
		timer = self.AddComponent<CoroutineCommon> ();
		timer.init ();

		// オブジェクトを取得
		mainObject = GameObject.Find ("CatObject");
		GameObject adManager = GameObject.Find ("AdManager");
		// Start expects objects named CatObject, AdManager and Fence in the scene; GameObject.Find
		// returns null otherwise and the following member access throws.
		baloonAd = adManager.GetComponent<AdManager> ().baloonAd;

		// 可動域設定
		GameObject fence = GameObject.Find ("Fence");
		Vector2 fenceSize = fence.GetComponent<RectTransform> ().sizeDelta;
		// The fence's local position is treated as its top-left corner: x grows by its width and y
		// falls by its height. For a fence at (-200, 150) with size (400, 300), x ranges from -200
		// to 200 and y from -150 to 150.
		CommonDefine.maxX = fence.transform.localPosition.x + fenceSize.x;
		CommonDefine.minX = fence.transform.localPosition.x;
		CommonDefine.maxY = fence.transform.localPosition.y;
		CommonDefine.minY = fence.transform.localPosition.y - fenceSize.y;

		happySound = Resources.Load ("Audio/happy_se") as AudioClip;

		NomalAnimation ();
	}
	
	// Update is called once per frame
	void Update () {
		// The bounds check runs only while a walk is in progress; the move_stop coroutine clears
		// the flag.
		if (isObjMoving) {
			objectMoving ();
		}
		if (Input.GetMouseButtonDown (0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			// Physics.Raycast only hits 3D colliders, so the cat needs one for taps to reach meow.
			if (Physics.Raycast(ray, out hit)) {
				//オブジェクトの名前を取得
				GameObject hitObj = hit.collider.gameObject;
				//タッチしたオブジェクト名がCatObjectの場合
				if (hitObj == mainObject) {
					meow ();
				}
			}
		}
		// Keeps the balloon ad 1.5 units above the cat every frame, at a fixed z of 1.
		if (baloonAd != null) {
			// 吹き出しを動かす
			baloonAd.transform.position = new Vector3(mainObject.transform.position.x, mainObject.transform.position.y + 1.5f, 1.0f);
		}

	}

	// 待機中のアニメーションを作る
	static public void NomalAnimation(string anime = "") {
		// ボール、マウスを使用する場合はスキップ
		if (doingItemAnimation) {
			// While an item or meow animation plays, the idle cycle is not restarted;
			// OnCompleteSpineItemAnime clears the flag and calls back here.
			return;
		}

		// Zeroing the velocity stops any walk still in progress when the cat returns to idle.
		mainObject.GetComponent<Rigidbody> ().velocity = new Vector2(0, 0);

		SkeletonAnimation mySpine = mainObject.GetComponent<SkeletonAnimation> ();
		//待機
		float rand = UnityEngine.Random.value;
		// About 80% of calls, and every call with anime "nomal", play the looping stay clip and
		// schedule a walk 5 to 10 seconds later. The other 20% split evenly between a one-shot
		// stretch and a looping sleep. Callers that pass no argument get the random choice.
		if (rand <= 0.8 || anime == "nomal") {
			var resource = Resources.Load("Spine/cat_nomal/cat-sty_SkeletonData") as SkeletonDataAsset;
			mySpine.skeletonDataAsset = resource;
			// Each switch clears the clip name and re-initializes the skeleton with the new data
			// before setting the clip; the same sequence repeats in every animation method below.
			mySpine.skeletonDataAsset.Reset ();
			mySpine.AnimationName = "";
			mySpine.Initialize(true);
			mySpine.loop = true;
			mySpine.AnimationName = "cat-stay";
			timer.CallWaitForSeconds ("move_start");
		} else {
			//歩く
			//寝る
			float rand2 = UnityEngine.Random.value;
			if (rand2 <= 0.5) {
				var resource = Resources.Load("Spine/cat_move/cat-walk_SkeletonData") as SkeletonDataAsset;
				mySpine.skeletonDataAsset = resource;
				mySpine.skeletonDataAsset.Reset ();
				mySpine.AnimationName = "";
				mySpine.Initialize(true);
				mySpine.loop = false;
				mySpine.AnimationName = "cat-nobi";
				// The stretch does not loop, so its first Complete event ends it.
				mySpine.state.Complete += OnCompleteSpineNobiAnim;
			} else {
				var resource = Resources.Load("Spine/cat_sleeping/cat-sty_SkeletonData") as SkeletonDataAsset;
				mySpine.skeletonDataAsset = resource;
				mySpine.skeletonDataAsset.Reset ();
				mySpine.AnimationName = "";
				mySpine.Initialize(true);
				mySpine.loop = true;
				mySpine.AnimationName = "cat-stay";
				// 寝る場合は向き戻す
				mainObject.transform.localScale = new Vector2 (1.0f, 1.0f);
				// The sleep loops until its Complete handler sees a loop count above 1.
				mySpine.state.Complete += OnCompleteSpineSleepAnim;
			}

		}

	}

	static void OnCompleteSpineNobiAnim(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		 // Passing "nomal" forces the stay branch, so a finished stretch leads to idling and a
		 // scheduled walk.
		 NomalAnimation("nomal");
	}

	static void OnCompleteSpineSleepAnim(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Ignores the first completion, so the sleep clip plays more than once before the cat
		// wakes into the stay branch.
		if (loopCount > 1) {
			NomalAnimation("nomal");
		}
	}

	// 餌を食べる動き
	static public bool EatingAnimation(string foodName) {
		// Returns false while another item, toy or meow is busy. Otherwise it stops any walk
		// first, then returns true only for a known food name. An unknown name still halts the
		// walk and records usingItem, but leaves the flags unchanged.
		if (!allowUseItem) {
			return false;
		}
		usingItem = foodName;
		timer.CallWaitForSeconds ("move_stop_now");
		//ニボシ
		if (foodName == "niboshi") {
			SkeletonAnimation mySpine = mainObject.GetComponent<SkeletonAnimation> ();
			var resource = Resources.Load("Spine/cat_food_niboshi/cat-food-1_SkeletonData") as SkeletonDataAsset;
			mySpine.skeletonDataAsset = resource;
			mySpine.skeletonDataAsset.Reset ();
			mySpine.AnimationName = "";
			mySpine.Initialize(true);
			mySpine.loop = false;
			mySpine.AnimationName = "cat-stay";
			mySpine.state.Complete += OnCompleteSpineItemAnime;
			// Setting doingItemAnimation blocks NomalAnimation and walkingAnimation until the
			// completion handler runs, and clearing allowUseItem refuses further items and taps.
			doingItemAnimation = true;
			allowUseItem = false;
			return true;
		}
		//キャットフード
		if (foodName == "catfood") {
			SkeletonAnimation mySpine = mainObject.GetComponent<SkeletonAnimation> ();
			var resource = Resources.Load("Spine/cat_food_catfood/cat-food-2_SkeletonData") as SkeletonDataAsset;
			mySpine.skeletonDataAsset = resource;
			mySpine.skeletonDataAsset.Reset ();
			mySpine.AnimationName = "";
			mySpine.Initialize(true);
			mySpine.loop = false;
			mySpine.AnimationName = "cat-stay";
			mySpine.state.Complete += OnCompleteSpineItemAnime;
			doingItemAnimation = true;
			allowUseItem = false;
			return true;
		}

		// ネコ缶 and 金のネコ缶
		if (foodName == "nekokan" || foodName == "gold_nekokan") {
			SkeletonAnimation mySpine = mainObject.GetComponent<SkeletonAnimation> ();
			var resource = Resources.Load("Spine/cat_food_nekokan/cat-food-3_SkeletonData") as SkeletonDataAsset;
			mySpine.skeletonDataAsset = resource;
			mySpine.skeletonDataAsset.Reset ();
			mySpine.AnimationName = "";
			mySpine.Initialize(true);
			mySpine.loop = false;
			mySpine.AnimationName = "cat-stay";
			mySpine.state.Complete += OnCompleteSpineItemAnime;
			doingItemAnimation = true;
			allowUseItem = false;
			return true;
		}
		return false;
	}

	// オモチャを使う動き
	static public bool PlayingAnimation(string toyName) {
		// Follows the same rules as EatingAnimation: a busy state returns false, and an unknown
		// toy halts the walk and returns false. A known toy also spawns its toy sprite next to the
		// cat.
		if (!allowUseItem) {
			return false;
		}
		usingItem = toyName;
		timer.CallWaitForSeconds ("move_stop_now");
		string[] fileName = {
			"canvas_image/item/toy/1_item_thumb_ball",
			"canvas_image/item/toy/1_item_thumb_hand",
			"canvas_image/item/toy/1_item_thumb_mouse",
			"canvas_image/item/toy/1_item_thumb_golditem"
		};
		//まりまり
		if (toyName == "keito") {
			SkeletonAnimation mySpine = mainObject.GetComponent<SkeletonAnimation> ();
			var resource = Resources.Load("Spine/cat_toy_play_down/cat-play_SkeletonData") as SkeletonDataAsset;
			mySpine.skeletonDataAsset = resource;
			mySpine.skeletonDataAsset.Reset ();
			mySpine.AnimationName = "";
			mySpine.Initialize(true);
			mySpine.loop = false;
			mySpine.AnimationName = "cat-play";
			mySpine.state.Complete += OnCompleteSpineItemAnime;
			doingItemAnimation = true;
			allowUseItem = false;
            SetToySprite("1_item_thumb_ball");
			return true;
		}
		//猫じゃらし
		if (toyName == "neko_jarashi") {
			SkeletonAnimation mySpine = mainObject.GetComponent<SkeletonAnimation> ();
			var resource = Resources.Load("Spine/cat_toy_play_up/cat-play_SkeletonData") as SkeletonDataAsset;
			mySpine.skeletonDataAsset = resource;
			mySpine.skeletonDataAsset.Reset ();
			mySpine.AnimationName = "";
			mySpine.Initialize(true);
			mySpine.loop = false;
			mySpine.AnimationName = "cat-play";
			mySpine.state.Complete += OnCompleteSpineItemAnime;
			doingItemAnimation = true;
			allowUseItem = false;
            SetToySprite("1_item_thumb_hand");
			return true;
		}
		//通常マウス
		if (toyName == "mouse") {
			SkeletonAnimation mySpine = mainObject.GetComponent<SkeletonAnimation> ();
			var resource = Resources.Load("Spine/cat_toy_play_down/cat-play_SkeletonData") as SkeletonDataAsset;
			mySpine.skeletonDataAsset = resource;
			mySpine.skeletonDataAsset.Reset ();
			mySpine.AnimationName = "";
			mySpine.Initialize(true);
			mySpine.loop = false;
			mySpine.AnimationName = "cat-play";
			mySpine.state.Complete += OnCompleteSpineItemAnime;
			doingItemAnimation = true;
			allowUseItem = false;
            SetToySprite("1_item_thumb_mouse");
			return true;
		}
		//キラキラマウス
		if (toyName == "gold_mouse") {
			SkeletonAnimation mySpine = mainObject.GetComponent<SkeletonAnimation> ();
			var resource = Resources.Load("Spine/cat_toy_play_down/cat-play_SkeletonData") as SkeletonDataAsset;
			mySpine.skeletonDataAsset = resource;
			mySpine.skeletonDataAsset.Reset ();
			mySpine.AnimationName = "";
			mySpine.Initialize(true);
			mySpine.loop = false;
			mySpine.AnimationName = "cat-play";
			mySpine.state.Complete += OnCompleteSpineItemAnime;
			doingItemAnimation = true;
			allowUseItem = false;
            SetToySprite("1_item_thumb_golditem");
			return true;
		}
		return false;
	}

    /// <summary>
    /// Spawns the PlayingItem prefab showing the named tk2d sprite and names it playingItem, which
    /// OnCompleteSpineItemAnime looks up to destroy it when the play animation ends.
    /// </summary>
    static public void SetToySprite(string name)
    {
        RectTransform catPos = mainObject.GetComponent<RectTransform>();
        Vector3 pos = catPos.position;
        Vector3 loadPos;
        Quaternion rotPos;
        if (name == "1_item_thumb_hand")
        {
            // The hand sprite sits 1 unit to the side the cat faces and 0.5 up, tilted 45 degrees
            // about x; with localScale.x of -1 the x offset is +1. Every other sprite sits below
            // the cat by localScale.y / 1.15, about 0.87 for a scale of 1.
            loadPos = new Vector3(pos.x + 1.0f * (mainObject.transform.localScale.x * -1.0f), pos.y + 0.5f, 0.5f);
            rotPos = Quaternion.Euler(45.0f, 0.0f, 0.0f);
        }
        else
        {
            loadPos = new Vector3(pos.x, pos.y - (mainObject.transform.localScale.y / 1.15f), 0.5f);
            rotPos = Quaternion.identity;
        }
        GameObject toyItem = Instantiate(Resources.Load("Prefab/PlayingItem") as GameObject, loadPos, rotPos);
        // Copies the cat's horizontal flip so the toy faces the same way.
        toyItem.transform.localScale = new Vector2(mainObject.transform.localScale.x, 1.0f);
        tk2dSprite tk2dSpr = toyItem.GetComponent<tk2dSprite>();
        tk2dSpr.SetSprite(name);

        GameObject cameraObj = GameObject.FindWithTag("tk2dCamera");
        Transform canvasPos = cameraObj.GetComponent<Transform>();
        toyItem.name = "playingItem";
        // Parents the toy under the object tagged tk2dCamera and moves it to the first sibling
        // slot; FindWithTag returns null when no object has that tag, so the scene needs one.
        toyItem.transform.SetParent(canvasPos);
        toyItem.transform.SetAsFirstSibling();
    }

    // 泣き声
    public void meow() {
		// meow is an instance method because it plays the inspector-assigned meowSound; it is
		// skipped while an item or another meow is busy.
		if (!allowUseItem) {
			return;
		}
		timer.CallWaitForSeconds ("move_stop_now");
		// "none" makes the completion handler re-enable items immediately, with no points,
		// particles or cooldown.
		usingItem = "none";
		// 向きを戻す
		mainObject.transform.localScale = new Vector2 (1.0f, 1.0f);
		SkeletonAnimation mySpine = mainObject.GetComponent<SkeletonAnimation> ();
		var resource = Resources.Load("Spine/cat_speak/cat-mouth_SkeletonData") as SkeletonDataAsset;
		mySpine.skeletonDataAsset = resource;
		mySpine.skeletonDataAsset.Reset ();
		mySpine.AnimationName = "";
		mySpine.Initialize(true);
		mySpine.loop = false;
		mySpine.AnimationName = "cat-nya";
		SoundManager.instance.PlaySingle(meowSound, SoundManager.soundType.cat);
		mySpine.state.Complete += OnCompleteSpineItemAnime;
		doingItemAnimation = true;
		allowUseItem = false;
	}
		
	// 動き終了のイベント
	static void OnCompleteSpineItemAnime(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Destroys the spawned toy, if any, by the name SetToySprite gave it.
		GameObject toyObj = GameObject.Find ("playingItem");
		if (toyObj != null) {
			Destroy (toyObj);
		}

		if (usingItem == "none") {
			allowUseItem = true;
		} else {
			//パーティクル
			GameObject particle = GameObject.Find ("HeartParticle");
			particle.GetComponent<ParticleSystem>().Play();
			SoundManager.instance.PlaySingle(happySound, SoundManager.soundType.happy);
			switch (usingItem) {
			case "niboshi":
				PointManager.updatePoint (10);
				break;
			case "catfood":
				PointManager.updatePoint (20);
				break;
			case "nekokan":
				PointManager.updatePoint (30);
				break;
			case "gold_nekokan":
				PointManager.updatePoint (500);
				break;
			case "keito":
				PointManager.updatePoint (10);
				break;
			case "neko_jarashi":
				PointManager.updatePoint(20);
				break;
			case "mouse":
				PointManager.updatePoint(30);
				break;
			case "gold_mouse":
				PointManager.updatePoint(500);
				break;
			}
			timer.CallWaitForSeconds ("item");
		}
		// The flag must be cleared before NomalAnimation, which returns at once while it is set.
		doingItemAnimation = false;
		NomalAnimation ();
	}

	// ネコの動きをランダム
	static public void walkingAnimation() {
		// 他の時は動かさない
		if (doingItemAnimation) {
			return;
		}
		//オブジェクトを非アクティブにしていた場合
		if (mainObject.GetComponent<Rigidbody>().isKinematic)
		{
			mainObject.GetComponent<Rigidbody>().isKinematic = false;
		}
		SkeletonAnimation mySpine = mainObject.GetComponent<SkeletonAnimation> ();
		var resource = Resources.Load("Spine/cat_move/cat-walk_SkeletonData") as SkeletonDataAsset;
		mySpine.skeletonDataAsset = resource;
		mySpine.skeletonDataAsset.Reset ();
		mySpine.AnimationName = "";
		mySpine.Initialize(true);
		mySpine.loop = true;
		mySpine.AnimationName = "cat-walk";
		// スタート位置
		Vector2 startPos = mainObject.transform.localPosition;
		// ランダムで移動方向を決める
		float rand = UnityEngine.Random.Range(-1f, 1f);
		float randY = UnityEngine.Random.Range(-1f, 1f);
		// A positive x component means a rightward walk, which sets localScale.x to -1; the go
		// methods below use the same convention.
		if (rand > 0.0f) {
			// 向きをランダムで右か左かに決める
			mainObject.transform.localScale = new Vector2 (-1.0f, 1.0f);
		} else {
			// 向きをランダムで右か左かに決める
			mainObject.transform.localScale = new Vector2 (1.0f, 1.0f);
		}

		// 向きはランダム斜め
		Vector2 direction = new Vector2(rand,randY).normalized;
		// Normalizing gives a unit direction: random (0.3, 0.4) becomes velocity (0.6, 0.8) at
		// moveForce 1. If both values are zero, normalized yields a zero vector and the cat stands
		// still.
		mainObject.GetComponent<Rigidbody>().velocity = direction * moveForce;
		isObjMoving = true;
		// The walk lasts 2 seconds; the stop coroutine then clears isObjMoving and returns the cat
		// to idle.
		timer.CallWaitForSeconds ("move_stop");
	}
	/// <summary>
	/// Each go method turns the cat toward its horizontal direction and sets a velocity of
	/// magnitude moveForce whose vertical part is random within the named half. For example,
	/// goRightUp with 0 moves straight right, and with 1 moves at about (0.71, 0.71).
	/// </summary>
	private void goRightUp() {
		float rand = UnityEngine.Random.Range(0f, 1f);
		mainObject.transform.localScale = new Vector2 (-1.0f, 1.0f);
		// 向きはランダム斜め
		Vector2 direction = new Vector2(1, rand).normalized;
		mainObject.GetComponent<Rigidbody>().velocity = direction * moveForce;
	}
	private void goRightDown() {
		float rand = UnityEngine.Random.Range(-1f, 0f);
		mainObject.transform.localScale = new Vector2 (-1.0f, 1.0f);
		// 向きはランダム斜め
		Vector2 direction = new Vector2(1, rand).normalized;
		mainObject.GetComponent<Rigidbody>().velocity = direction * moveForce;
	}
	private void goLeftUp() {
		float rand = UnityEngine.Random.Range(0f, 1f);
		mainObject.transform.localScale = new Vector2 (1.0f, 1.0f);
		// 向きはランダム斜め
		Vector2 direction = new Vector2(-1, rand).normalized;
		mainObject.GetComponent<Rigidbody>().velocity = direction * moveForce;
	}
	private void goLeftDown() {
		float rand = UnityEngine.Random.Range(-1f, 0f);
		mainObject.transform.localScale = new Vector2 (1.0f, 1.0f);
		// 向きはランダム斜め
		Vector2 direction = new Vector2(-1, rand).normalized;
		mainObject.GetComponent<Rigidbody>().velocity = direction * moveForce;
	}

	/// <summary>
	/// Runs every frame during a walk. Once the cat leaves the fence bounds it is redirected back:
	/// off the right edge it heads left, down if above the vertical midpoint and up otherwise, and
	/// the other edges mirror this. When both an x and a y edge are crossed, the y check runs last
	/// and its direction wins. The redirect repeats each frame, re-rolling the vertical part, until
	/// the cat is back inside.
	/// </summary>
	private void objectMoving() {
		if (isObjMoving) {
			// スタート位置
			Vector2 pos = mainObject.transform.localPosition;

			if (pos.x > CommonDefine.maxX || pos.x < CommonDefine.minX || pos.y > CommonDefine.maxY || pos.y < CommonDefine.minY) {

				float middleX = (CommonDefine.maxX + CommonDefine.minX) / 2;
				float middleY = (CommonDefine.maxY + CommonDefine.minY) / 2;
				if (pos.x > CommonDefine.maxX) {
					if (middleY < pos.y) {
						goLeftDown ();
					} else {
						goLeftUp ();
					}
				}
				if (pos.x < CommonDefine.minX) {
					if (middleY < pos.y) {
						goRightDown ();
					} else {
						goRightUp ();
					}
				}
				if (pos.y > CommonDefine.maxY) {
					if (middleX < pos.x) {
						goLeftDown ();
					} else {
						goRightDown ();
					}
				}
				if (pos.y < CommonDefine.minY) {
					if (middleX < pos.x) {
						goLeftUp ();
					} else {
						goRightUp ();
					}
				}
			}
		}
	}
}
