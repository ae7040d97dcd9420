/*
 * Drives an enemy's animation and melee attack. Each frame it casts a short ray toward the player:
 * if the ray hits the player, the enemy turns, attacks and drains GameManager.MAX_HEALTH; if it
 * hits anything else, the enemy roars. Pause and game-over stop attacks and play idle. death()
 * disables the collider, plays the death clip, blocks further attacks and roars, and destroys the
 * object 2.2 seconds later.
 */
using UnityEngine;

public class skeletonbite : MonoBehaviour
{
    private RaycastHit hit;
    private GameObject player;
    public AnimationClip attackAnim, deathAnim,roarAnim,idleAnim;
    private bool stopvampireraycast;
    private float range; private bool playattackanim;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        // Death goes on layer 6, above attack (4) and roar (5), so it takes priority over them.
        animation[deathAnim.name].layer = 6;
        stopvampireraycast = false;
        playattackanim = true;
    }

    void Update()
    {

        // This vector is not normalized, and Raycast uses it only as a direction.
        Vector3 dir = (player.transform.position - transform.position);
        // While paused or game over, idle plays unless death is already running, and
        // playattackanim is cleared, so the enemy does not attack.
        if (GameManager.isPause || GameManager.GameOver)
        {
            if (!animation.IsPlaying(deathAnim.name))
            {
                animation.Play(idleAnim.name, PlayMode.StopAll);
            }
            playattackanim = false;
        }
        else
        {
            animation.Stop(idleAnim.name);
            playattackanim = true;
        }
        // The ray starts one unit above the pivot and reaches 3 units, so the enemy attacks or
        // roars only when something lies that close in the player's direction.
        if (Physics.Raycast(transform.position + Vector3.up, dir, out hit, 3))
        {
            Vector3 incomingVec = hit.point - transform.position;
            Vector3 reflectVec = Vector3.Reflect(incomingVec, hit.normal);
            Debug.DrawLine(transform.position, hit.point, Color.red);
            Debug.DrawRay(hit.point, reflectVec, Color.green);
            if (hit.collider.tag == "Player")
            {
                if (!stopvampireraycast && playattackanim)
                {
                    // Each frame it turns a fraction Time.deltaTime*9 of the way toward the player
                    // (about 0.15 at 60 fps), then keeps only yaw so the body stays upright.
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(player.transform.position - transform.position), Time.deltaTime * 9);
                    transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
                    animation[attackAnim.name].layer = 4;
                    animation.Play(attackAnim.name, PlayMode.StopAll);
                    print("m hitting player");
                    // This runs every frame the player is hit, so at 60 fps it removes 150 health
                    // per second.
                    GameManager.MAX_HEALTH -= 2.5f;
                }
            }
            else
            {
                animation[roarAnim.name].layer = 5;
                print("roarsound");
                // After death the roar layer is still set, but stopvampireraycast keeps the clip
                // from playing.
                if (!stopvampireraycast)
                {
                    animation.Play(roarAnim.name, PlayMode.StopAll);
                }

            }
        }
    }

    public void death()
    {
        print("vampire death anim");
        gameObject.collider.enabled = false;
        gameObject.animation.Play(deathAnim.name, PlayMode.StopAll);
        stopvampireraycast = true;
        // The delay lets the death clip play before the object is removed.
        Destroy(gameObject, 2.2f);
        gameObject.GetComponent<AudioSource>().enabled = false;
    }

}
