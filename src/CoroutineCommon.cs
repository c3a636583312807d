/*
 * Runs the cat's timed behaviour as coroutines chosen by a string key: a delayed walk start, a
 * 2-second walk stop, an immediate stop and a 3-second item cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineCommon : MonoBehaviour {
	private static CoroutineCommon self;
	// 実行中の移動停止コルーチン
	private static IEnumerator moveStopRoutine;
	// Use this for initialization
	public void init(){
		// init creates a further object and stores its component in the static self; every
		// coroutine runs on that instance.
		GameObject coroutineObject = new GameObject ("CoroutineCommon");
		self = coroutineObject.AddComponent<CoroutineCommon> ();
	}
		
	// 処理開始
	public void CallWaitForSeconds(string kind) {
		switch (kind) {
		case "item":
			self.StartCoroutine (DoCallWaitForSeconds_ITEM());
			break;
		case "move_start":
			self.StartCoroutine (DoCallWaitForSeconds_START_MOVE());
			break;
		case "move_stop":
			// Keeping the walk-stop coroutine lets move_stop_now cancel it before it returns the
			// cat to idle.
			moveStopRoutine = DoCallWaitForSeconds_STOP_MOVE();
			self.StartCoroutine (moveStopRoutine);
			break;
		case "move_stop_now":
			self.StopCoroutine (moveStopRoutine);
			CatAnimation.mainObject.GetComponent<Rigidbody> ().velocity = new Vector2(0, 0);
			break;
		}
	}

	// アイテムをタッチしたら動かす
	static IEnumerator DoCallWaitForSeconds_ITEM() {
		yield return new WaitForSeconds(3f);
		CatAnimation.allowUseItem = true;
	}
	// 一定時間後に移動を止める
	static IEnumerator DoCallWaitForSeconds_STOP_MOVE() {
		float time = UnityEngine.Random.Range (0f, 5f);
		yield return new WaitForSeconds(2f);
		CatAnimation.isObjMoving = false;
		CatAnimation.NomalAnimation ();
	}

	// 一定時間後に歩き出す
	static IEnumerator DoCallWaitForSeconds_START_MOVE() {
		float time = UnityEngine.Random.Range (5f, 10f);
		yield return new WaitForSeconds(time);
		CatAnimation.walkingAnimation ();
	}
}
