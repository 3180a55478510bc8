/*
 * Holds the player-vehicle logic shared by both controllers. Awake finds GamePlay and LifeBar.
 * InitVehicle keeps the cannon set for an upgrade index and copies the camera speed into
 * freeSpeed. Bomb triggers call Hurt, which subtracts life and either flashes the vehicle or calls
 * DestroyVehicle; the level-end trigger reports to GamePlay and speeds the vehicle up.
 * DestroyVehicle is guarded by isAlive so its work runs once, hides and disables the vehicle,
 * silences enemy cannons and reports to GamePlay.
 */
using UnityEngine;

public class BaseController : MonoBehaviour
{
    public float life = 10.0f;
    public GameObject sparklesPrefab;
    public GameObject explosionPrefab;
    public CannonHolder[] cannonHolders;
    public int upgrade;

    protected CannonHolder cannonHolder;
    protected GamePlay gamePlay;
    protected float freeSpeed;
    protected LifeBar lifeBar;
    /// <summary>
    /// Cleared by DestroyVehicle and not set back anywhere in this class.
    /// </summary>
    bool isAlive = true;

    void Awake()
    {
        gamePlay = FindObjectOfType<GamePlay>();
        lifeBar = FindObjectOfType<LifeBar>();
        // The bar's maximum is the inspector life value at Awake, before any damage, and
        // IncreaseLife reads it back as the heal cap.
        lifeBar.SetMaxLife(life);
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Bomb")
        {
            // The bomb's collider is disabled first so the same bomb cannot enter this trigger
            // again.
            col.enabled = false;
            Hurt(Bomb.power);
        }
        else if (col.gameObject.tag == "LevelEnd")
        {
            // The level end passes true to ShowGameOver, while DestroyVehicle passes false.
            gamePlay.ShowGameOver(true);
            cannonHolder.DeactivateCannons();
            // The vehicle speeds up past the level end. Only StaticEnemy, FlyEnemy and
            // MultiCannonLandEnemy cannons are silenced.
            freeSpeed *= 1.5f;

            foreach (StaticEnemy e in FindObjectsOfType<StaticEnemy>())
            {
                e.cannonHolder.DeactivateCannons();
            }

            foreach (FlyEnemy e in FindObjectsOfType<FlyEnemy>())
            {
                e.cannonHolder.DeactivateCannons();
            }

            foreach (MultiCannonLandEnemy e in FindObjectsOfType<MultiCannonLandEnemy>())
            {
                e.cannonHolder.DeactivateCannons();
            }
        }
    }

    public void Hurt(int damage, Vector3 point)
    {
        life -= damage;
        // Example: with life 10, damage 4 leaves 6 and the vehicle flashes, while damage 10 leaves
        // 0, which counts as destroyed.
        if (life > 0)
        {
            // The second tween waits 0.2 s, so the white tween starts after the red flash
            // finishes.
            LeanTween.color(gameObject, Color.red, 0.2f);
            LeanTween.color(gameObject, Color.white, 0.2f).setDelay(0.2f);
            lifeBar.ShowPercentage(life);
            // Only this overload spawns sparkles at the hit point, and each effect is destroyed
            // after 2 seconds.
            GameObject go = Instantiate(sparklesPrefab, point, Quaternion.identity);
            Destroy(go, 2.0f);
        }
        else
        {
            lifeBar.ShowPercentage(0);
            DestroyVehicle();
        }
    }

    public void Hurt(int damage)
    {
        life -= damage;
        if (life > 0)
        {
            LeanTween.color(gameObject, Color.red, 0.2f);
            LeanTween.color(gameObject, Color.white, 0.2f).setDelay(0.2f);
            lifeBar.ShowPercentage(life);
        }
        else
        {
            lifeBar.ShowPercentage(0);
            DestroyVehicle();
        }
    }

    public void InitVehicle(int upgrade_id)
    {
        // Only the holder at index upgrade becomes cannonHolder, and every other holder is
        // deactivated. Example: upgrade 1 with three holders keeps holder 1 and hides holders 0
        // and 2.
        upgrade = upgrade_id;
        for (int i = 0; i < cannonHolders.Length; i++)
        {
            if (i == upgrade)
            {
                cannonHolder = cannonHolders[i];
            }
            else
                cannonHolders[i].gameObject.SetActive(false);
        }

        // The controllers use freeSpeed for cruising velocity when no finger steers.
        freeSpeed = FindObjectOfType<GameCamera>().speed;
        cannonHolder.ActivateCannons();
    }

    protected void DestroyVehicle()
    {
        if (!isAlive)
            return;

        isAlive = false;
        // Renderers and colliders are switched off below instead of destroying the object, so the
        // vehicle's scripts keep running after the loss.
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        cannonHolder.DeactivateCannons();

        GameObject expl = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        Destroy(expl, 2.0f);
        
        if (GetComponent<AudioSource>() != null)
        {
            // The sound plays only when the sound preference is 1, which is also the default when
            // it is unset.
            if (PlayerPrefs.GetInt("sound", 1) == 1)
                GetComponent<AudioSource>().Play();
        }

        foreach (MeshRenderer r in GetComponentsInChildren<MeshRenderer>())
        {
            r.enabled = false;
        }

        foreach (Collider c in GetComponentsInChildren<Collider>())
        {
            c.enabled = false;
        }

        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
        {
            p.Stop();
        }

        // These are the same three enemy types that are silenced at the level end.
        foreach (StaticEnemy e in FindObjectsOfType<StaticEnemy>())
        {
            e.cannonHolder.DeactivateCannons();
        }

        foreach (FlyEnemy e in FindObjectsOfType<FlyEnemy>())
        {
            e.cannonHolder.DeactivateCannons();
        }

        foreach (MultiCannonLandEnemy e in FindObjectsOfType<MultiCannonLandEnemy>())
        {
            e.cannonHolder.DeactivateCannons();
        }

        gamePlay.ShowGameOver(false);
    }

    public void IncreaseFireSpeed()
    {
        cannonHolder.IncreaseFireRate();
    }

    public void IncreaseLife()
    {
        // Heals 30% of max life, capped at the max. Example: with max 10, life 8 becomes 10 and
        // life 5 becomes 8.
        float newLife = lifeBar.GetMaxLife() * 0.3f;
        if (life + newLife >= lifeBar.GetMaxLife())
        {
            life = lifeBar.GetMaxLife();
        }
        else
            life += newLife;
        lifeBar.ShowPercentage(life);
    }

    public CannonHolder getCannonHolder()
    {
        return cannonHolder;
    }


}
