/*
 * Runs an enemy that waits until its main renderer is visible. It then switches its spline object
 * on, marks its FollowSpline started, plays ripple particles and activates. While active it turns
 * two cannons toward the player, and its cannon holder fires only while the player is at least
 * minFireDistance away and visible. Once the camera's lower bound passes it, it goes inactive and
 * stops firing. Hiding or exploding also switches the spline object off.
 */
using UnityEngine;
using FluffyUnderware.Curvy;

public class MultiCannonLandEnemy : StaticEnemy
{
    public Transform cannonObject2;
    public Transform cannonEndPoint2;
    public ParticleSystem[] rippleEffects;

    FollowSpline followSpline;
    GameCamera cam;

    void Awake()
    {
        // Both references are looked up in Awake because Start and Update dereference them.
        followSpline = GetComponent<FollowSpline>();
        cam = GameObject.FindObjectOfType<GameCamera>();
    }

    void Start()
    {
        Init();
        // The spline object stays off until the enemy first becomes visible.
        followSpline.Spline.gameObject.SetActive(false);
        DisableRippleEffects();
    }

    protected void EnableRippleEffects()
    {
        foreach (ParticleSystem p in rippleEffects)
        {
            p.Play();
        }
    }

    protected void DisableRippleEffects()
    {
        foreach (ParticleSystem p in rippleEffects)
        {
            p.Stop();
        }
    }

    void Update()
    {
        if (isDead || !gamePlay.isPlaying())
            return;

        if (isActivated)
        {
            if (getDistanceToPlayer() >= minFireDistance)
            {
                if (isPlayerVisible())
                {
                    RotateCannons(rotationSpeed);

                    if (!cannonHolder.isActivated())
                    {
                        cannonHolder.ActivateCannons();
                    }
                }
                else
                {
                    if (cannonHolder.isActivated())
                        cannonHolder.DeactivateCannons();
                }
            }
            else
            {
                if (cannonHolder.isActivated())
                    cannonHolder.DeactivateCannons();
            }
            // This check runs after the firing logic each frame. After the enemy goes inactive,
            // the activation branch below cannot run again as long as followSpline.isStarted stays
            // true.
            if (isEnemyMissed())
            {
                isActivated = false;
                cannonHolder.DeactivateCannons();
            }
        }
        else if (!isActivated && !followSpline.isStarted && mainRenderer.isVisible)
        {
            followSpline.Spline.gameObject.SetActive(true);
            followSpline.isStarted = true;
            ActivateEnemy();
            EnableRippleEffects();
        }
    }

    protected override void HideEnemy(bool killed)
    {
        base.HideEnemy(killed);
        followSpline.Spline.gameObject.SetActive(false);
    }

    protected override void ExplodeEnemy()
    {
        base.ExplodeEnemy();
        followSpline.Spline.gameObject.SetActive(false);
        
    }

    bool isEnemyMissed()
    {
        // This uses the same 1.2 unit margin behind the camera's lower bound as the land vehicle's
        // own out-of-view check.
        return cam.getLowerBound() > transform.position.z + 1.2f;
    }

    protected void RotateCannons(float rotationSpeed)
    {
        // Each cannon gets its own direction to the player. The end point takes only the pitch and
        // keeps its yaw and roll, while each cannon body eases around y alone.
        Quaternion direction = Quaternion.LookRotation((player.position - cannonObject.position).normalized);
        Quaternion direction2 = Quaternion.LookRotation((player.position - cannonObject2.position).normalized);

        cannonEndPoint.rotation = Quaternion.Euler(direction.eulerAngles.x, cannonEndPoint.eulerAngles.y, cannonEndPoint.eulerAngles.z);
        cannonEndPoint2.rotation = Quaternion.Euler(direction2.eulerAngles.x, cannonEndPoint2.eulerAngles.y, cannonEndPoint2.eulerAngles.z);

        direction = Quaternion.Euler(0, direction.eulerAngles.y, 0);
        direction2 = Quaternion.Euler(0, direction2.eulerAngles.y, 0);

        cannonObject.rotation = Quaternion.Slerp(cannonObject.rotation, direction, rotationSpeed * Time.deltaTime);
        cannonObject2.rotation = Quaternion.Slerp(cannonObject2.rotation, direction2, rotationSpeed * Time.deltaTime);
    }

    bool isPlayerVisible()
    {
        // For scenes with build index 5 or lower, the raycast is skipped and the player counts as
        // visible.
        if (Application.loadedLevel <= 5)
            return true;
        RaycastHit hit;
        // The player is visible only if the first collider hit is tagged Player or lies in the
        // player's hierarchy. Any other hit, or no hit, stops firing.
        if (Physics.Raycast(transform.position, getDirectionToPlayer(), out hit))
        {
            if ((hit.collider.tag == "Player") || (hit.transform.IsChildOf(player)))
            {
                return true;
            }
            else
                return false;
        }
        else
            return false;
    }

    protected Vector3 getDirectionToPlayer()
    {
        // Measured from the enemy's own position, whereas the StaticEnemy version measures from
        // the cannon.
        return (player.position - transform.position).normalized;
    }

}
