/*
 * Animates a tap hint each frame, either pulsing a UI Image's alpha or sliding a tk2d sprite up
 * while fading it; a click in tutorial mode spends 10 on feeding and removes the hint.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapImageController : MonoBehaviour {

	public GameObject tapImage;
	float _Step = 0.04f ;
	int animeCount = 0;
	float movedDis = 0;
	Vector3 originalPos;

	public enum mode
	{
		flicker,
		slide
	}

	public AudioClip buttonSound;
	public mode animeMode;


	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if ( animeMode == mode.flicker ) 
		{
			Image prefabImage = tapImage.GetComponent<Image>();
			if ( prefabImage != null)
			{ 
				float nowAlpha = prefabImage.color.a ;
				
				// The step flips only after alpha has passed 0 or 1, so the next frame writes it
				// back inside the range, and animeCount counts those turns.
				if (nowAlpha < 0.0f || nowAlpha > 1.00f)
				{
					_Step = _Step * -1 ;
					animeCount = animeCount + 1;
				}
				tapImage.GetComponent<Image>().color = new Color (255, 255, 255, nowAlpha + _Step) ;
			}

		} else if (animeMode == mode.slide)
		{
			Vector3 oldPos = tapImage.transform.localPosition;
			tk2dSprite prefabImage = tapImage.GetComponent<tk2dSprite>();
			float nowAlpha = prefabImage.color.a ;

			// A zero local position means the start point is not yet captured, so the first frame
			// stores it.
			if( originalPos == new Vector3(0, 0, 0) ) {
				originalPos = oldPos;
			}

			// At 0.03 per frame the sprite moves 24 times and fades by 0.36, then the next frame
			// snaps it back to the start at full alpha.
			if (movedDis < 0.7) 
			{
				oldPos.y = oldPos.y + 0.03f;
				movedDis = movedDis + 0.03f;
				tapImage.GetComponent<tk2dSprite>().color = new Color (255, 255, 255, nowAlpha - 0.015f) ;
			} else 
			{
				oldPos = originalPos;
				movedDis = 0;
				tapImage.GetComponent<tk2dSprite>().color = new Color (255, 255, 255, 1) ;
				animeCount = animeCount + 1;
			}
			tapImage.transform.localPosition = oldPos;

		}
	}

	void deleteImage() {
		if(tapImage != null) {
			Destroy(tapImage);
		}
	}

	public void ClickedImage() {
		if( CommonDefine.isTutorialMode == true && MoneyManager.checkBalanse( 10 ) == true ) {
			if( CatAnimation.EatingAnimation( "niboshi" ) == true) {
				MoneyManager.useMoney( 10 );
				SoundManager.instance.PlaySingle( buttonSound, SoundManager.soundType.button );
				deleteImage();
			}
		}
	}
}
