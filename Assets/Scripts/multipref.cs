/*
 * Reads the DualMode preference on Start and shows either the multiplayer FPS rig or the
 * single-player rig together with its joystick.
 */
using UnityEngine;

public class multipref : MonoBehaviour
{
    public GameObject multiplayerfps;
    public GameObject singleplayerfps;
    public GameObject Joystick;
	// Use this for initialization
	void Start ()
    {
        if (PlayerPrefs.GetString("DualMode") == "True")
        {
            this.Joystick.SetActive(false);
            multiplayerfps.SetActive(true);
            singleplayerfps.SetActive(false);
        }
        else if (PlayerPrefs.GetString("DualMode") == "False")
        {
            this.Joystick.SetActive(true);
            multiplayerfps.SetActive(false);
            singleplayerfps.SetActive(true);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
