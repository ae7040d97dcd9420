using UnityEngine;

public class playVampiresound : MonoBehaviour {
	
	public AudioClip vampireSound;


	// Use this for initialization
	void Start () {
	
		// Plays the clip once at double volume as soon as the object starts.
		audio.PlayOneShot(vampireSound,2f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
