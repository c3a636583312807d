/*
 * Keeps the trash count between 0 and 15, spawning one piece per 3 seconds of wall-clock time and
 * catching up on time spent away. The count and the last spawn time are saved to PlayerPrefs on
 * pause and reloaded by StartSetting, both at start and on resume. Held mouse presses clean the
 * trash found by a raycast, and TrashAnimation reports each cleanup through chuckedOut, which also
 * feeds an interstitial ad counter.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrashController : MonoBehaviour {

	[SerializeField]
	private GameObject cat;

	[SerializeField]
	private GameObject toilet;

	[SerializeField]
	private GameObject scrap;

	[SerializeField]
	private GameObject sand;

	[SerializeField]
	private GameObject scratch;

	[SerializeField]
	private GameObject footprint;

	private int trashLimit = 15;
	private int trashQuantity = 0;
	private int cleanedQuantityForAd = 0;
	private bool isBackGround = false;

	/// <summary>
	/// Seconds to wait before the next spawn, indexed by the current count; every reachable entry
	/// is 3.
	/// </summary>
	private int[] perTime = { 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3,0 };

	public LayerMask mask;

	private Dictionary<CommonDefine.trashType, int> trashPerDict = new Dictionary<CommonDefine.trashType, int>
	{
		{ CommonDefine.trashType.scrap, 85 },							// ゴミ 85%
		{ CommonDefine.trashType.sand, 3},								// 砂 3%
		{ CommonDefine.trashType.scratch, 3},							// 引っかき 3%
		{ CommonDefine.trashType.footprint, 9},							// 足跡 9%
	};

	// Use this for initialization
	void Start () {
		StartSetting ();
	}
	void StartSetting() {
		trashQuantity = PlayerPrefs.GetInt (CommonDefine.TRASH, 0);

		if (trashQuantity <= 0)
			trashQuantity = 0;
		if (trashQuantity >= trashLimit)
			trashQuantity = trashLimit;

		if (CommonDefine.isTutorialMode) {
			trashQuantity = 1;
		}

		// Pieces are rebuilt from the count only when the scene holds no Trash-tagged objects, so
		// a resume does not duplicate the ones still present.
		GameObject[] objs = GameObject.FindGameObjectsWithTag ("Trash");
		int n = objs.Length;
		if (n == 0) {
			for( var i = 0 ; i < trashQuantity ; i ++ ) {
				makeTrash();
			}
		}
		if (CommonDefine.isTutorialMode)
			return;

		// Unix time in seconds: ticks are 100 nanoseconds each, so dividing the tick difference by
		// 10,000,000 gives seconds.
		int nowTime = (int)( ( System.DateTime.UtcNow.Ticks - System.DateTime.Parse ("1970-01-01 00:00:00").Ticks ) / 10000000 );
		// With no saved timestamp, the default of 1 makes time nearly the full current Unix time,
		// so the catch-up fills the scene up to the limit.
		int time = nowTime - PlayerPrefs.GetInt( CommonDefine.TRASH_LAST_UPDATE, 1 );

		// Catches up on the time spent away, spending each interval in turn until the time runs
		// out or the limit is reached. Each spawn resets the timestamp, as in Update.
		while( perTime[ trashQuantity ] < time && trashQuantity < trashLimit ) {
			// Example: a count of 5 and 10 seconds away spawn three pieces as time drops to 7, 4
			// and 1; the leftover second is lost when the timestamp becomes now.
			time -= perTime[ trashQuantity ];
			makeTrash();
			trashQuantity++;
			PlayerPrefs.SetInt( CommonDefine.TRASH_LAST_UPDATE, nowTime );
		}
	}

	// Update is called once per frame
	void Update () {

		if( CommonDefine.isTutorialMode )
			return;

		// On every frame the button is held, the ray picks the nearest collider; scratch, sand and
		// footprint are cleaned directly, while scrap starts its flight.
		if (Input.GetMouseButton(0)) {
			Vector3 mousePosition = Input.mousePosition;
			Ray ray = Camera.main.ScreenPointToRay (mousePosition);
			RaycastHit hit = new RaycastHit ();

			if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
				GameObject panel = hit.collider.gameObject;
				Debug.DrawLine (ray.origin, hit.point, Color.red);

				// 投網処理
				TrashAnimation trashScript = panel.GetComponent<TrashAnimation>();
				if( trashScript != null ) {
					if (panel.name == "scratch" || panel.name == "sand" || panel.name == "footprint") {
						trashScript.DeleteTrash();
					} else if (panel.name == "scrap") {
						trashScript.isReached = true;
						SoundManager.instance.PlaySingle( trashScript.trashSound1, SoundManager.soundType.trash );
					}
				}
			}
		}

		int nowTime = (int)( ( System.DateTime.UtcNow.Ticks - System.DateTime.Parse ("1970-01-01 00:00:00").Ticks ) / 10000000 );
		int time = nowTime - PlayerPrefs.GetInt( CommonDefine.TRASH_LAST_UPDATE, 1 );

		if (trashQuantity <= 0)
			trashQuantity = 0;
		if (trashQuantity >= trashLimit)
			trashQuantity = trashLimit;

		// Outside the catch-up, at most one piece spawns per frame, once more than 3 seconds have
		// passed since the stored timestamp.
		if( perTime[ trashQuantity ] < time && trashQuantity < trashLimit ) {
			time -= perTime[ trashQuantity ];
			makeTrash();
			trashQuantity++;
			PlayerPrefs.SetInt( CommonDefine.TRASH_LAST_UPDATE, nowTime );
		}
		// More than 20 cleanups since the last ad, together with a ready flag, show one
		// interstitial and reset both.
		if (cleanedQuantityForAd > 20 && AdManager.isReadyNendInterstisial == true) {
			NendUnityPlugin.AD.NendAdInterstitial.Instance.Show();
			AdManager.isReadyNendInterstisial = false;
			cleanedQuantityForAd = 0;
		}
	}

	void makeTrash() {
		// makeTrash never changes the count itself; callers increment it, and the startup loop
		// recreates pieces that the restored count already includes.
		if (trashQuantity > trashLimit) {
			trashQuantity = trashLimit;
			return;
		}
		float x = 0f;
		float y = 0f;

		x = Random.Range (CommonDefine.minX, CommonDefine.maxX);
		y = Random.Range (CommonDefine.minY, CommonDefine.maxY);
		
		
		Vector2 catSize = cat.GetComponent<RectTransform>().sizeDelta;
		float minX = cat.transform.localPosition.x;
		float maxX = minX + catSize.x;

		float minY = cat.transform.localPosition.y;
		float maxY = minY + catSize.y;
		
		// Retries while the point lies inside the cat's rectangle.
		if (minX < x && x < maxX && minY < y && y < maxY) {
			while (minX < x && x < maxX && minY < y && y < maxY) {
				x = Random.Range (CommonDefine.minX, CommonDefine.maxX);
				y = Random.Range (CommonDefine.minY, CommonDefine.maxY);
			}
		}

		GameObject cameraObj = GameObject.FindWithTag("tk2dCamera");
		Transform cameraTrans = cameraObj.GetComponent<Transform>();

		if( CommonDefine.isTutorialMode ) {
			// The tutorial uses a fixed point instead; division binds first, so x is minX plus
			// maxX/3 and y is maxY plus minY/2.
			x = CommonDefine.minX + CommonDefine.maxX / 3;
			y = CommonDefine.maxY + CommonDefine.minY / 2;
		}

		Vector3 pos = new Vector3( x , y , 3);
		Quaternion rot = Quaternion.identity;
		CommonDefine.trashType type = ProbabilityCalclator.DetermineFromDict( trashPerDict );

		if( CommonDefine.isTutorialMode )
			type = CommonDefine.trashType.scrap;

		GameObject obj;

		// Scratch and sand ignore the random point and sit at fixed offsets from the toilet; the
		// default branch leaves the clone's name unchanged.
		switch (type) {
		case CommonDefine.trashType.scrap:
			obj = Instantiate (scrap, pos, rot);
			obj.name = "scrap";
			break;

		case CommonDefine.trashType.scratch:
			Vector3 posScratch = new Vector3( toilet.transform.position.x - 1, toilet.transform.position.y + 1.2f, 3);
			obj = Instantiate (scratch, posScratch, rot);
			obj.GetComponent<BoxCollider>().isTrigger = true;
			obj.name = "scratch";
			break;

		case CommonDefine.trashType.sand:
			Vector3 posSand = new Vector3( toilet.transform.position.x, toilet.transform.position.y - 0.7f, 3);
			obj = Instantiate (sand, posSand, rot);
			obj.name = "sand";
			break;

		case CommonDefine.trashType.footprint:
			obj = Instantiate (footprint, pos, rot);
			obj.name = "footprint";
			break;
		default:
			obj = Instantiate (scrap, pos, rot);
			break;
		}
		obj.transform.SetParent(cameraTrans);
	}

	// 投網処理　
	public void chuckedOut() {
		// Update clamps the count back into 0..15 before it indexes perTime.
		trashQuantity--;
		cleanedQuantityForAd++;
	}

	void OnApplicationPause ( bool pauseStatus ) {
		if (pauseStatus){
			// Pausing saves the count and stamps the time, so the catch-up on resume measures the
			// time spent away.
			PlayerPrefs.SetInt( CommonDefine.TRASH, trashQuantity );
			int nowTime = (int)( ( System.DateTime.UtcNow.Ticks - System.DateTime.Parse ("1970-01-01 00:00:00").Ticks ) / 10000000 );
			PlayerPrefs.SetInt( CommonDefine.TRASH_LAST_UPDATE, nowTime );
			isBackGround = true;
		} else if (isBackGround) {
			// ゲーム開始後復帰時
			StartSetting();
			isBackGround = false;
		}
	}

}
