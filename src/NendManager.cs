using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake hides failedImage, so the field must be assigned in the scene; LoadFailed shows it again.
/// </summary>
public class NendManager : MonoBehaviour {

	public GameObject failedImage;

	// Use this for initialization
	void Awake () {
		// NoAd画像は初期時は非表示
		this.failedImage.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	// nend広告読み込み失敗時呼ばれる
	public void LoadFailed() {
		// NoAd画像を表示
		this.failedImage.SetActive(true);
	}
}
