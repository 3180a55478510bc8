/*
 * Runs a flying enemy that follows a spline. The spline object is off from Start and is switched
 * on, together with the jet particles, when the enemy first becomes visible; any EnableEnemyGroup
 * on it is activated at the same time. It hides once it is off screen while followSpline.isStarted
 * is false. Members that share an EnemyGroupCounter on their parent leave the spline on until the
 * counter reports none left.
 */
using UnityEngine;
using FluffyUnderware.Curvy;

public class SimpleFlyEnemy : BaseEnemy
{
    public ParticleSystem[] jetParticles;

    protected FollowSpline followSpline;

    void Awake()
    {
        followSpline = GetComponent<FollowSpline>();
    }

    public override void ActivateEnemy()
    {
        base.ActivateEnemy();
        followSpline.Spline.gameObject.SetActive(true);
        followSpline.isStarted = true;
        EnableJetParticles();
    }

    void Start()
    {
        Init();
        followSpline.Spline.gameObject.SetActive(false);
        DisableJetParticles();
    }

    protected void EnableJetParticles()
    {
        foreach (ParticleSystem p in jetParticles)
        {
            p.Play();
        }
    }

    protected void DisableJetParticles()
    {
        foreach (ParticleSystem p in jetParticles)
        {
            p.Stop();
        }
    }

    protected override void HideEnemy(bool killed)
    {
        // transform.parent is dereferenced, so the enemy needs a parent. The spline goes off only
        // when the counter reports zero or fewer. With no counter, it goes off at once.
        EnemyGroupCounter counter = transform.parent.GetComponent<EnemyGroupCounter>();
        if (counter != null)
        {
            counter.Decrease();
            if (counter.getCount() <= 0)
                followSpline.Spline.gameObject.SetActive(false);
        }
        else
        {
            followSpline.Spline.gameObject.SetActive(false);
        }
        base.HideEnemy(killed);
    }

    void Update()
    {
        if (isDead || !gamePlay.isPlaying())
            return;
        if (isActivated)
        {
            // Hiding needs both an off-screen renderer and a follower that is no longer started,
            // so leaving view mid-path does not hide it.
            if (!mainRenderer.isVisible && !followSpline.isStarted)
                HideEnemy(false);
        }
        else if (!isActivated && !followSpline.isStarted && mainRenderer.isVisible)
        {
            ActivateEnemy();
            if (GetComponent<EnableEnemyGroup>() != null)
                GetComponent<EnableEnemyGroup>().ActivateGroup();
        }
    }
    
}
