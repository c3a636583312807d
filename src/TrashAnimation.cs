/*
 * Drives one piece of trash after the player cleans it. A vertical swipe on its tk2d button, or a
 * call to DeleteTrash, sends scrap into a per-frame state machine that flies it to the trash box
 * and launches a coin toward the purse worth 1 money. Other kinds instead play a smoke Spine
 * animation that pays 3 when it completes. Both paths call TrashController.chuckedOut once the
 * trash counts as gone.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class TrashAnimation : MonoBehaviour {

	public GameObject trash;
	public GameObject coin;
	private static GameObject static_trash;

	[SerializeField]
	private Camera _camera;

	// -- 移動処理　始まり 投網
	Vector3 prev;

	/// <summary>
	/// Also set by TrashController's tap handling; while it is true, Update advances status each
	/// frame.
	/// </summary>
	public bool isReached = false;
	private float moveForce = 10.5f;
	/// <summary>
	/// Scrap flight stage: 1 steers to the box, 2 enables gravity, 3 waits for the drop and fires
	/// the coin, and 4 waits for the coin; it is never reset.
	/// </summary>
	private int status = 1;
	// -- 移動処理　終わり



	// -- 	投網処理　始まり
	public float minSwipeDistX = 0f;
	public float minSwipeDistY = 0f;
	private float swipeDistX = 0;
	private float swipeDistY = 0;
	private float SignValueX;
	private float SignValueY;
	Vector2 startPos;
	Vector2 endPos;
	// 	投網処理　終わり

	public AudioClip trashSound1;
	public AudioClip trashSound2;

	void Awake () {
	}

	// Use this for initialization
	void Start () {
		tk2dButton myButton = (tk2dButton)trash.GetComponent("tk2dButton");
		myButton.ButtonDownEvent += new tk2dButton.ButtonHandlerDelegate(ButtonDown);
		myButton.ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate(ButtonUp);

		// Zero in the Inspector means no threshold was set, so both thresholds fall back to 1
		// screen pixel.
		if( minSwipeDistX == 0 ) 
			minSwipeDistX = 1;	

		if( minSwipeDistY == 0 ) 
			minSwipeDistY = 1;
		
	}
	
	// Update is called once per frame
	void Update () {

		ThroughTrash ();

	}
	
	


	public void ButtonDown(tk2dButton source) {
		startPos = Input.mousePosition;
	}
	public void ButtonUp(tk2dButton source) {
		endPos = Input.mousePosition;
		// Only vertical travel counts: a press at y 100 released at y 340 gives 240, and any
		// horizontal movement is ignored.
		swipeDistY = (new Vector3(0, endPos.y, 0) - new Vector3(0, startPos.y, 0)).magnitude;

		if (swipeDistY > minSwipeDistY) {
			// All three sign branches act alike, so any vertical swipe that is long enough cleans
			// the trash; scratch is matched on the trash object's name, while sand and footprint
			// are matched on this object's own name.
			SignValueY = Mathf.Sign(endPos.y - startPos.y);
			
			if (SignValueY > 0) {
				if (trash.name == "scratch" || gameObject.name == "sand" || gameObject.name == "footprint") {
					DeleteTrash();
				} else if (trash.name == "scrap") {
					isReached = true;
					SoundManager.instance.PlaySingle( trashSound1, SoundManager.soundType.trash );
				}
			} else if (SignValueY < 0) {
				if (trash.name == "scratch" || gameObject.name == "sand" || gameObject.name == "footprint") {
					DeleteTrash();
				} else if (trash.name == "scrap") {
					isReached = true;
					SoundManager.instance.PlaySingle( trashSound1, SoundManager.soundType.trash );
				}
			} else {
				if (trash.name == "scratch" || gameObject.name == "sand" || gameObject.name == "footprint") {
					DeleteTrash();
				} else if (trash.name == "scrap") {
					isReached = true;
					SoundManager.instance.PlaySingle( trashSound1, SoundManager.soundType.trash );
				}
			}
		}
	}

	public void ScrapLog() {
	}

	void ThroughTrash() {
		if (isReached) {
			GameObject purse = GameObject.Find ("PursePosition");
			GameObject box = GameObject.Find ("TrashBox");

			if(box) {
				switch(status)
				{
				case 1:
					if( CommonDefine.isTutorialMode == true) {
						GameObject tapImage = GameObject.Find("TapImage_tk2d(Clone)");
						if(tapImage != null)
							Destroy(tapImage); 
					}

					// As a trigger with no drag, the trash flies through other colliders without
					// slowing down.
					MeshCollider mcolider = trash.GetComponent<MeshCollider>();
					mcolider.isTrigger = true;
					trash.GetComponent<Rigidbody>().drag = 0.0f;
					trash.transform.localPosition = new Vector3(trash.transform.localPosition.x, trash.transform.localPosition.y, 2);
					AngleUpdate ();
					Vector2 poliposition = trash.transform.localPosition;
					float dx = box.transform.position.x - poliposition.x;
					// The target is 1.5 units above the box, and velocity is reset to 10.5 along
					// that direction every frame, so the speed stays constant while the heading
					// updates.
					float dy = box.transform.localPosition.y - poliposition.y + 1.5f;
					Vector2 dir = new Vector2(dx, dy).normalized;

					trash.GetComponent<Rigidbody>().velocity = dir * moveForce;

					// Stage 1 ends when either axis is within 0.1; both do not need to be.
					if( Mathf.Abs(dx) < 0.1f || Mathf.Abs(dy) < 0.1f) {
						trash.GetComponent<Rigidbody>().velocity = new Vector2(0, 0);
						status = 2;
					}
					break;
				case 2:
					trash.GetComponent<Rigidbody>().useGravity = true;
					status = 3;
					break;
				case 3:
					// Passing below the box's local y counts as dropped in, and the controller's
					// count goes down here.
					if(trash.transform.localPosition.y < box.transform.localPosition.y) {
						trash.GetComponent<MeshRenderer>().enabled = false;

						SkeletonAnimation skeletonAnimation = box.GetComponent<SkeletonAnimation>();
						Spine.AnimationState state = skeletonAnimation.state;
						state.SetAnimation(0, "trash-in", false);
						trash.GetComponent<Rigidbody>().useGravity = false;
						trash.GetComponent<Rigidbody>().velocity = new Vector2(0, 0);
						TrashController trashManager = GameObject.Find("TrashManager").GetComponent<TrashController>();
						trashManager.chuckedOut();
						SoundManager.instance.PlaySingle( trashSound2, SoundManager.soundType.trash );

						Vector3 pos = new Vector3( box.transform.position.x, box.transform.localPosition.y, 1);
						Quaternion rot = Quaternion.identity;

						coin = Instantiate (Resources.Load("Prefab/Coin") as GameObject, pos, rot);
						GameObject cameraObj = GameObject.FindWithTag("tk2dCamera");
						Transform cameraTrans = cameraObj.GetComponent<Transform>();
						coin.transform.SetParent( cameraTrans );
						float angle = 70.0f;
						Rigidbody rb = coin.GetComponent<Rigidbody>();
						float L = Vector2.Distance(coin.transform.position, purse.transform.position);
						float g = Mathf.Abs (Physics.gravity.y);
						float rad = angle * Mathf.Deg2Rad;
						float taniX = Mathf.Sin ( rad );
						float taniY = Mathf.Cos ( rad );
						// sqrt(gL / (2 sin θ cos θ)) is the launch speed for range L at angle θ;
						// here it is scaled by 25 and passed to AddForce. For example, g 9.81, L 4
						// and 70 degrees give about 7.81, so the force is about 195.
						float speed = Mathf.Sqrt (g * L / (2 * taniX * taniY)) * 25.0f;
						rb.AddForce(new Vector2 (Mathf.Cos (rad) * speed, Mathf.Sin (rad) * speed));
						status = 4;
					}
					break;
				case 4:
					// Comparing local y values, the coin dropping below the purse ends the run:
					// both objects are destroyed, 1 money is added and isReached is cleared.
					if(coin.transform.localPosition.y < purse.transform.localPosition.y) {
						Destroy (trash);
						Destroy (coin);
						MoneyManager.getMoney(1);
						isReached = false;
						if( CommonDefine.isTutorialMode == true) {
							GameObject dialog = GameObject.Find ("ManagerObject").GetComponent<CanvasManager>().dialogView;
							DialogManager dialogManager = dialog.GetComponent<DialogManager>();
							dialogManager.showDialog ( CommonDefine.dialogType.tutorial2, null );
						}
					}
					break;
				default:
					break;
				}
			}
		}
	}

	void AngleUpdate() {
		Vector3 velocity = trash.transform.localPosition - prev;
		// Rotation follows the motion only when it moved more than 0.01, so a near-zero vector
		// gives no angle.
		if( velocity.magnitude > 0.01f ) {
			// Adding 90 degrees means moving right gives 90 and moving straight up gives 180; prev
			// starts at the zero vector.
			float angle = Mathf.Atan2 (velocity.y, velocity.x) * Mathf.Rad2Deg + 90;
			trash.transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
		}
		prev = trash.transform.localPosition;
	}


	public void DeleteTrash() {
		if (trash.name == "scrap") {
			isReached = true;
			SoundManager.instance.PlaySingle( trashSound1, SoundManager.soundType.trash );
		} else {
			GameObject destroyPrefabImage = trash.transform.FindChild ("Image").gameObject;
			GameObject destroyPrefabAnime = trash.transform.FindChild ("Anime").gameObject;
			// The image is hidden once the smoke starts, so a trash is cleaned only once.
			if (!destroyPrefabImage.activeSelf)
				return;
			destroyPrefabImage.SetActive (false);
			SoundManager.instance.PlaySingle( trashSound2, SoundManager.soundType.trash );
			SkeletonAnimation skeletonAnimation = destroyPrefabAnime.GetComponent<SkeletonAnimation>();
			SkeletonDataAsset sda = Resources.Load("Spine/smork/skeleton_SkeletonData") as SkeletonDataAsset;
			skeletonAnimation.skeletonDataAsset = sda;
			
			skeletonAnimation.skeletonDataAsset.Reset (); // Clears all runtime state that isn't serialized in the asset.
			skeletonAnimation.AnimationName = string.Empty; // Clears animation from track 0.
			
			skeletonAnimation.Initialize(true); // Initialize recreates the skeleton using the new SkeletonDataAsset
			skeletonAnimation.loop = false;
			skeletonAnimation.AnimationName = "animation";
			TrashController trashManager = GameObject.Find("TrashManager").GetComponent<TrashController>();
			// The count drops when the smoke starts, not when it finishes, and the trash object is
			// destroyed only in the completion handler.
			trashManager.chuckedOut();

			skeletonAnimation.state.Complete += new Spine.AnimationState.CompleteDelegate(OnCompleteSpineTrashAnime);

		}
	}
	void OnCompleteSpineTrashAnime(Spine.AnimationState state, int trackIndex, int loopCount) {
		// Runs after the non-looping smoke finishes, paying 3 money and removing the whole trash
		// object.
		MoneyManager.getMoney(3);
		Destroy (trash);
	}
}
