/*
 * Spawns bullets at every spawn point in volleys. After Activate, Update first counts down
 * startFireDelay and then starts a volley each time rateTimer runs out. Fire starts one volley at
 * once, whatever the state. A volley fires bulletsInRow rows, rowFireDelay apart, giving each
 * bullet its power and motion. On the first row it spins the barrels and plays the flashes. Enemy
 * and player cannons differ only in how a bullet is rotated and moved.
 */
using System.Collections;
using UnityEngine;

public class Cannon : MonoBehaviour {
    public bool       isEnemyCannon = false;
    public Transform[]   bulletPositions;
    public GameObject[]  cannons;
    public ParticleSystem[]  flashes;
    public GameObject    bulletPrefab;
    public int           power = 1;
    public float         fireRate = 1.0f;
    public int           bulletsInRow = 1;
    public float         rowFireDelay = 0.1f;
    public float         startFireDelay = 0f;
    private Transform    player;
    
    private bool   isActivated = false;
    private float  startDelayTimer;
    private float  rateTimer;

	public void Activate() {
        if (isEnemyCannon) {
            player = GameObject.FindWithTag("Player").transform;
        }
        startDelayTimer = startFireDelay;
        rateTimer = fireRate;
        isActivated = true;
    }
    
    public void Deactivate() {
        isActivated = false;
    }

    void Update () {
        if (isActivated) {
            // The two timers run one after the other: with startFireDelay 0.5 and fireRate 1, the
            // first automatic volley starts about 1.5 s after Activate, then roughly once a
            // second.
            if (startDelayTimer <= 0) {
                rateTimer -= Time.deltaTime;
                if (rateTimer <= 0) {
                    // Resetting to fireRate, rather than adding it, drops the frame's overshoot,
                    // so intervals come out slightly longer than fireRate, never shorter.
                    rateTimer = fireRate;
                    StartCoroutine(Firing());
                }
            } else {
                startDelayTimer -= Time.deltaTime;
            }
        }
	}
    
    public void Fire() {
        StartCoroutine(Firing());
    }
    
    private IEnumerator Firing() {
        // Once an active cannon is deactivated, the rest of its running volley is dropped.
        bool startedActive = isActivated;
        // A volley begun through Fire on an inactive cannon has startedActive false and always
        // runs to the end.
        for (int j = 0; j < bulletsInRow; j++) { 
            if (startedActive && !isActivated)
                yield break;
            for (int i = 0; i < bulletPositions.Length; i++) { 
                if (isEnemyCannon) {
                    // Only the spawn point's yaw is kept, so enemy bullets stay level; they travel
                    // along the forward axis of the spawn point's parent.
                    BaseBullet bullet = Instantiate(bulletPrefab, bulletPositions[i].position, Quaternion.Euler(0, bulletPositions[i].eulerAngles.y, 0)).GetComponent<BaseBullet>();
                    bullet.SetPower(power);
                    bullet.Move(bulletPositions[i].parent.forward);
                } else {
                    BaseBullet bullet = Instantiate(bulletPrefab, bulletPositions[i].position, bulletPositions[i].rotation).GetComponent<BaseBullet>();
                    bullet.SetPower(power);
                    bullet.Move();
                }
                // Barrel spin and flash happen once per volley, on the first row. cannons is
                // indexed by spawn point, so when it is not empty it needs an entry for each spawn
                // point; flashes may be shorter.
                if (j == 0) { 
                    if (cannons.Length > 0) {
                        LeanTween.rotateAround(cannons[i], Vector3.forward, 180, 0.3f);
                    }
                    
                    if (flashes.Length > 0 && i < flashes.Length) {
                        flashes[i].Play();
                    }
                }
            }
            // The sound plays once per row, not per bullet, and only while the sound setting is 1,
            // which is the default.
            if (GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("sound", 1) == 1)
                GetComponent<AudioSource>().Play();
            yield return new WaitForSeconds(rowFireDelay);
        }
    }
    
    private Vector3 getBulletDirection(Transform bulletStartPoint) {
        Vector3 target = player.position;
        target.x -= bulletStartPoint.localPosition.x;
        target.z += bulletStartPoint.localPosition.z;
        return (target - bulletStartPoint.position).normalized;
    }
}
