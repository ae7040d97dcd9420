/*
 * Drives a character with a constant forward push and horizontal steering, and lets the player
 * stop or restart that push by looking down at a "bridges"-tagged object from close range. Update
 * builds the input vector, runs the gaze raycast, and passes the result to CharacterMotor.
 * Stopping and starting each start a timed chain of Invoke calls that shows and hides the two
 * plane objects, partly through the static changeColor flag. Trigger and collision callbacks start
 * scene events: enemies appear, a sound and animations play, and the controller's slope limit
 * changes.
 */
using System;
using UnityEngine;

[AddComponentMenu("Character/FPS Input Controller")]
[RequireComponent(typeof(CharacterMotor))]

[Serializable]
public class FPSInputController : MonoBehaviour
{
	private CharacterMotor motor;
	
	/// <summary>
	/// Filled by the gaze raycast each frame and read right after it.
	/// </summary>
	RaycastHit hit ;

    Ray ray ;

    public GameObject cam;
    /// <summary>
    /// Time of the last frame the gaze ray hit a bridge, used to debounce the stop/start toggle.
    /// </summary>
    float notedTime;
    [NonSerialized]
    public static bool changeColor=false;
     [NonSerialized]
     public static bool isMove = true;
    
    CharacterController controller;
    public GameObject vampireUndead, vampireUndead2, myPlane, myPlane2;
    public AudioClip vampireSound;
    public GameObject eric2;

	public virtual void Awake ()
	{
		// RequireComponent guarantees a CharacterMotor here, so motor is non-null once Awake has
		// run.
		motor = GetComponent<CharacterMotor>();
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
        isMove = true;
        changeColor = false;
         controller = GetComponent<CharacterController>();
         // Stops the device screen from dimming or sleeping during play.
         Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
	}

        public virtual void Update ()
            {
                
                
                // Get the input vector from kayboard or analog stick
                Vector3 directionVector = Vector3.zero;
                // When isMove is false the vector stays zero, so the motor receives no input and
                // the character stops. When moving, forward is fixed at 0.4 and only the
                // horizontal axis is read.
                if (isMove==true)
                directionVector = new Vector3(Input.GetAxis("Horizontal"), 0, 0.4f);
                
                // Set by boolTrue 0.6 s after a stop, so myPlane is swapped for myPlane2 on the
                // next frame.
                if(changeColor==true)
                {
                    myPlane.SetActive(false);
                    myPlane2.SetActive(true);
                    changeColor = false;
                }
                
                // Pitch in eulerAngles.x runs 0–360. Values of 30 or less hide both planes every
                // frame, which also cuts short any plane a toggle has just shown.
                if(transform.eulerAngles.x <= 30)
                {
                    myPlane.SetActive(false);
                    myPlane2.SetActive(false);
                }
                
                if(transform.eulerAngles.x > 30)
                {
                    // Pitch between 30 and 300 means the view is tilted down past 30 degrees.
                    // Values near 360 mean looking up.
                    if(transform.eulerAngles.x < 300)
                    {
                        ray.origin=cam.transform.position;        
                        ray.direction=cam.transform.forward;
                        
                        // This replaces the origin and direction set just above, so the cast uses
                        // the centre of the main camera's view.
                        ray=Camera.main.ViewportPointToRay(new Vector3(0.5f,0.5f,0.0f));
                        
                        
                       
                           
                        if (Physics.Raycast(ray,out hit, 5f))
                           {
                               Debug.DrawLine(cam.transform.position,hit.point,Color.blue);
                               
                               
                            
                            if(hit.collider.tag=="bridges")
                            {
                                        // notedTime is updated on every frame the ray hits a
                                        // bridge. A steady gaze therefore toggles only once, and
                                        // the player must look away for more than two frame
                                        // lengths before it toggles again. At 60 fps that gap is
                                        // about 0.033 s.
                                        if (Time.time - notedTime > Time.deltaTime *2 )
                                            {
                                                isMove =!isMove ;
                                                
                                                if(isMove==false)
                                                {
                                                    myPlane.SetActive(true);
                                                    // Invoke looks up the method by its string name, so
                                                    // renaming boolTrue, changePlaneColor or Reset
                                                    // breaks these calls without any compile error.
                                                    Invoke("boolTrue",0.6f);
                                                    
                                                    
                                                }
                                                else if(isMove==true)
                                                {
                                                    myPlane2.SetActive(true);                                    
                                                    Invoke("changePlaneColor",0.4f);         
                                                        
                                                    }
                                            }
                                         
                                            notedTime = Time.time;
                                            
                                    
                                        
                            }
                            
                       }
                       
                       
                       
                    }
                    
                    
                }
                
                // Forward vector relative to the rotation of the player.
                
                // Normalize input if it exceeds 1 in combined length:
                if (directionVector != Vector3.zero) {
                        // Get the length of the directon vector and then normalize it
                        // Dividing by the length is cheaper than normalizing when we already have the length anyway
                        float directionLength = directionVector.magnitude;
                        // With h = 1 the vector (1, 0, 0.4) has length about 1.077 and normalizes
                        // to about (0.928, 0, 0.371). Clamped to 1 and squared, the length stays
                        // 1. With h = 0 the length 0.4 squares to 0.16, so the forward speed is
                        // 0.16 of full.
                        directionVector = directionVector / directionLength;
                        
                        // Make sure the length is no bigger than 1
                        directionLength = Mathf.Min(1, directionLength);
                        
                        // Make the input vector more sensitive towards the extremes and less sensitive in the middle
                        // This makes it easier to control slow speeds when using analog sticks
                        directionLength = directionLength * directionLength;
                        
                        // Multiply the normalized direction vector by the modified length
                        directionVector = directionVector * directionLength;
                }
                
                // Apply the direction to the CharacterMotor
                motor.inputMoveDirection = transform.rotation * directionVector;
                
               
                      
               
        
            }
            
            public virtual void boolTrue()
            {
                changeColor = true;
            }
            
               public virtual void changePlaneColor() 
               { 
                   myPlane.SetActive(true); 
                     myPlane2.SetActive(false);
                      // Last step of the restart sequence: myPlane2 is shown, 0.4 s later myPlane
                      // is shown instead, and 0.4 s after that Reset hides both.
                      Invoke("Reset",0.4f);
               }
               
               
               
               public virtual void Reset()
               {
                    myPlane.SetActive(false); 
                     myPlane2.SetActive(false);
                    
               }
               
               
                public virtual void OnGUI()
            {
                  
                 
                 
            }
            
            public virtual void OnCollisionEnter( Collision  col   ){
		print("okkkkk") ;
		if(col. gameObject . tag == "hurdle")
		{
		print("collision") ;
		
		}
		if(  col . gameObject . name == "eric2hurdleAnim")
		{
		print("i m in");
		
		 // Layer 2 puts "talk" above lower-layer clips, and StopAll stops every other clip on
		 // eric2.
		 eric2 . gameObject.animation["talk"].layer =  2;  
			eric2. animation.Play("talk",PlayMode. StopAll);
			
			
			
		
		
		}
		
		
		
	}
	
	
	
	public virtual void playidleAnim(){
	// Called 5 s after creatureTrigger fires, so the creature switches to its idle clip after it
	// appears.
	vampireUndead2. gameObject . animation.Play("idleArmed",PlayMode. StopAll);
	}
	
	public virtual void OnTriggerEnter( Collider other  ){
		
		
		 if ( other . gameObject . name == "vampiretrigger") {
            vampireUndead.SetActive(true);
            // Deactivating the trigger makes each of these spawns happen only once.
            other.gameObject.SetActive(false);
        }
        if (other.gameObject.name == "creatureTrigger") {
            vampireUndead2.SetActive(true);
            other.gameObject.SetActive(false);
            // A volume scale of 2 plays the clip at twice its normal loudness.
            audio.PlayOneShot(vampireSound, 2);
            Invoke("playidleAnim", 5);
        }
        // slopeLimit is in degrees. These two triggers let the character climb slopes up to 80 or
        // 60 degrees from the point it enters them.
        if (other.gameObject.name == "trigger") controller.slopeLimit = 80;
        if (other.gameObject.name == "trigger2") controller.slopeLimit = 60;
		
		
		
		
	}
	
	
	public virtual void Main ()
	{}
	
}
