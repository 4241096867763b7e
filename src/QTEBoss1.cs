/*
 * Works the same way as the other spinning-sprite challenge, but with different buttons: A at
 * 80–100°, Y at 196–216° and B at 320–340°. Three successive hits inside the 2.75–3.75 s window
 * start a 3 s stinger timer. When that timer ends, the closing clip plays, the sprite changes and
 * the object is destroyed.
 */
using UnityEngine;

public class QTEBoss1 : MonoBehaviour {

	public Sprite lolSprite;
	public SpriteRenderer thisRenderer;
	public AudioClip[] harmonySounds;
	private AudioSource myAudio;
	public float objectSpeed;
	private GameObject movingObject;
	private int successfulPresses;
	private float currentTime;
	
	private bool finalSound;
	private bool stingerActive;
	private float thirdStinger;
	
	void Awake() {
		myAudio = this.gameObject.GetComponent<AudioSource>();
		myAudio.clip = harmonySounds[0];
		movingObject = this.gameObject;
	}
	
	void Update () {
		
		if (stingerActive == true) {
			thirdStinger += Time.deltaTime;
		}
		
		if (successfulPresses < 3) {
			currentTime += Time.deltaTime;
			movingObject.transform.Rotate(new Vector3(0,0,objectSpeed * Time.deltaTime));
			// A hit resets the timer to zero, but the rotation keeps going. Where the sprite sits
			// at the next window therefore depends on objectSpeed and frame timing.
			if (currentTime > 2.75f && currentTime < 3.75f) {
				if (Input.GetButtonDown("QTE_A") && movingObject.transform.rotation.eulerAngles.z > 80 && movingObject.transform.rotation.eulerAngles.z < 100
				    || Input.GetButtonDown("QTE_Y") && movingObject.transform.rotation.eulerAngles.z >= 196 && movingObject.transform.rotation.eulerAngles.z <= 216
				    || Input.GetButtonDown("QTE_B") && movingObject.transform.rotation.eulerAngles.z >= 320 && movingObject.transform.rotation.eulerAngles.z <= 340
				    ) {
					myAudio.clip = harmonySounds[successfulPresses];
					myAudio.Play();
					successfulPresses += 1;
					currentTime = 0;
					
					if (successfulPresses == 3) {
						stingerActive = true;
					}
				}
			} else if (currentTime > 3.75f) {
				successfulPresses = 0;
				currentTime = 0;
			}
		} else {
			
			// The finalSound flag makes this block run once, even though the else branch is
			// entered every frame after the third hit.
			if (finalSound == false && thirdStinger > 3f) {
				myAudio.Stop();
				myAudio.clip = harmonySounds[3];
				myAudio.Play();
				finalSound = true;
				thisRenderer.sprite = lolSprite;
				Destroy(this.gameObject, myAudio.clip.length - 2f);
			}
			
		}
	}
}
