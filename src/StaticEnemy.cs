/*
 * Runs a turret enemy that activates when its main renderer becomes visible and then looks up the
 * Player-tagged object. Each frame it turns its cannon toward the player. The cannon holder runs
 * while the player is at least minFireDistance away and in line of sight. Leaving view deactivates
 * the enemy and its cannons, and being seen again reactivates it. Hiding also stops the cannons
 * and every child particle system.
 */
using UnityEngine;
using FluffyUnderware.Curvy;

public class StaticEnemy : BaseEnemy
{
    public CannonHolder cannonHolder;
    public Transform cannonObject;
    public Transform cannonEndPoint;
    public float rotationSpeed = 10.0f;
    public float minFireDistance = 2.0f;

    /// <summary>
    /// Assigned only in ActivateEnemy, so the distance and direction helpers need activation first.
    /// </summary>
    protected Transform player;
    
    public override void ActivateEnemy()
    {
        base.ActivateEnemy();
        player = GameObject.FindWithTag("Player").transform;
    }

    protected override void HideEnemy(bool killed)
    {
        base.HideEnemy(killed);
        cannonHolder.DeactivateCannons();
        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
        {
            p.Stop();
        }
    }
    
    void Start()
    {
        Init();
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
                    RotateCannonToDirection(getDirectionToPlayer(), rotationSpeed);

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

            // Losing visibility only deactivates the enemy, so the branch below reactivates it and
            // looks up player again once it is visible.
            if (!mainRenderer.isVisible)
            {
                isActivated = false;
                cannonHolder.DeactivateCannons();
            }
        }
        else if (!isActivated && mainRenderer.isVisible)
        {
            ActivateEnemy();
        }
    }

    protected void RotateCannonToDirection(Vector3 direction, float rotationSpeed)
    {
        if (direction != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(direction);
            // The end point takes only the pitch and keeps its current yaw and roll, while the
            // cannon body eases toward the yaw alone. A zero direction leaves both unchanged.
            cannonEndPoint.rotation = Quaternion.Euler(targetRotation.eulerAngles.x, cannonEndPoint.eulerAngles.y, cannonEndPoint.eulerAngles.z);
            targetRotation = Quaternion.Euler(0, targetRotation.eulerAngles.y, 0);
            cannonObject.rotation = Quaternion.Slerp(cannonObject.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }
    }

    protected Vector3 getDirectionToPlayer()
    {
        return (player.position - cannonObject.position).normalized;
    }

    protected float getDistanceToPlayer()
    {
        Vector3 pos = player.position;
        // The player's height is replaced by the enemy's, so only horizontal distance counts.
        // Example: player (3,5,4) and enemy (0,0,0) give 5, not about 7.07.
        pos.y = transform.position.y;
        return Vector3.Distance(transform.position, pos);
    }

    bool isPlayerVisible()
    {
        // Scenes with build index 5 or lower skip the raycast and count the player as visible.
        // Elsewhere the first thing the ray from the enemy's position hits must be tagged Player
        // or be a child of player.
        if (Application.loadedLevel <= 5)
            return true;
        RaycastHit hit;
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
}
