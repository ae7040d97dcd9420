/*
 * Toggles the static isMove flag when the centre of the main camera's view hits a "bridges" object
 * within 5 units while this object's x angle lies between 30 and 300 degrees. Two planes flash as
 * feedback: when stopping, myPlane shows, then myPlane2; when moving, myPlane2 shows, then
 * myPlane, then neither. An x angle of 30 or less hides both planes.
 */
using UnityEngine;

public class walknstop : MonoBehaviour
{
    private RaycastHit hit;private Ray ray;
    public static bool isMove = true;
    public GameObject cam; float notedTime;
    public static bool changeColor;
    public GameObject myPlane, myPlane2;
    void Start()
    {
        isMove = true;
    }
    void Update()
    {

        // boolTrue sets this 0.6 s after a stop, which swaps myPlane for myPlane2.
        if (changeColor)
        {
            myPlane.SetActive(false);
            myPlane2.SetActive(true);
            changeColor = false;
        }
        // This runs every frame, so both planes stay hidden while the angle is 30 or less.
        if (this.transform.eulerAngles.x <= 30 )
        {
            myPlane.SetActive(false);
            myPlane2.SetActive(false);
        }
        if (this.transform.eulerAngles.x > 30)
        {
            if (this.transform.eulerAngles.x < 300)
            {
                ray.origin = cam.transform.position;
                ray.direction = cam.transform.forward; 
                // This replaces the origin and direction set above with a ray through the viewport
                // centre of Camera.main.
                ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                if (Physics.Raycast(ray, out hit,5))
                {
                    Debug.DrawLine(cam.transform.position, hit.point, Color.blue);

                    //walk or stop
                    if (hit.collider.tag == "bridges")
                    {
                        // The flag toggles only when the last bridge hit is more than two frames
                        // old (about 0.033 s at 60 fps). A steady gaze therefore toggles once, and
                        // looking away and back toggles again.
                        if (Time.time - notedTime > Time.deltaTime * 2)
                        {
                            
                            isMove = !isMove;

                            if (!isMove)
                            {
                                myPlane.SetActive(true);
                                Invoke("boolTrue", .6f);
                            }
                            else
                            {
                                myPlane2.SetActive(true);
                                Invoke("changePlaneColor", .4f);
                            }
                        }
                        notedTime = Time.time;
                    }
                }
            }

           
        }
    }

    void boolTrue()
    {
        changeColor = true;
    }

    void changePlaneColor()
    {
        myPlane.SetActive(true);
        myPlane2.SetActive(false);
        // The move feedback ends 0.4 s later, when both planes are hidden.
        Invoke("Reset", .4f);
    }

    void Reset()
    {
        myPlane.SetActive(false);
        myPlane2.SetActive(false);
    }

}
