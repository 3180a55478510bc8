/*
 * Flies the player vehicle from touch input. Update turns each touch into a point on a horizontal
 * plane through the vehicle, and FixedUpdate steers the rigidbody toward that point while a touch
 * is held, otherwise cruising forward at the inherited freeSpeed. ChangeRotation banks the body
 * around z according to sideways velocity. Collisions with certain enemies hand off to
 * DestroyVehicle in BaseController.
 */
using UnityEngine;

public class AirController : BaseController
{
    public float moveSpeed = 500.0f;
    float rotationSpeed = 10.0f;
    float maxAngle = 20.0f;

    Vector3 currentPoint;
    /// <summary>
    /// Target the rigidbody chases. Finger deltas shift it, so the vehicle follows relative finger
    /// motion rather than jumping under the finger.
    /// </summary>
    Vector3 movePoint = Vector3.zero;
    Vector3 oldPoint = Vector3.zero;
    bool isMoving = false;

    void Start()
    {
        // freeSpeed comes from InitVehicle, so this is zero unless InitVehicle ran before Start.
        GetComponent<Rigidbody>().velocity = Vector3.forward * freeSpeed * Time.deltaTime;
    }

    void Update()
    {
        // Banking runs before the isPlaying check, so the body keeps tilting or levelling when
        // play is not running.
        ChangeRotation();
        if (!gamePlay.isPlaying())
            return;
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    // oldPoint anchors the next finger delta, and movePoint restarts from the
                    // current position so earlier drags do not carry over.
                    oldPoint = getWorldPoint(touch.position);
                    movePoint = transform.position;
                    isMoving = true;
                }
                else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    currentPoint = getWorldPoint(touch.position);
                    // Example: the finger moves from world point (1,0,5) to (1.5,0,5), so
                    // movePoint shifts 0.5 along x.
                    movePoint += currentPoint - oldPoint;
                    oldPoint = currentPoint;
                }
            }
            else
            {
                // An ended or canceled touch clears isMoving even with another finger still down,
                // since only a Began touch sets it again.
                isMoving = false;
            }
        }
    }

    void ChangeRotation()
    {
        if (GetComponent<Rigidbody>().velocity.x > 0.1f)
        {
            // Above 0.1 x velocity it eases toward a -maxAngle roll, below -0.1 toward +maxAngle,
            // and inside that dead zone back to level.
            GetComponent<Rigidbody>().MoveRotation(Quaternion.Slerp(GetComponent<Rigidbody>().rotation, Quaternion.Euler(0, 0, -maxAngle), Time.deltaTime * rotationSpeed));
        }
        else if (GetComponent<Rigidbody>().velocity.x < -0.1f)
        {
            GetComponent<Rigidbody>().MoveRotation(Quaternion.Slerp(GetComponent<Rigidbody>().rotation, Quaternion.Euler(0, 0, maxAngle), Time.deltaTime * rotationSpeed));
        }
        else
        {
            GetComponent<Rigidbody>().MoveRotation(Quaternion.Lerp(GetComponent<Rigidbody>().rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * rotationSpeed));
        }
    }

    Vector3 getWorldPoint(Vector3 touchPoint)
    {
        Ray ray = Camera.main.ScreenPointToRay(touchPoint);

        Plane plane = new Plane(Vector3.up, transform.position);
        float distance = 0;
        // Vector3.zero is returned when the ray does not hit the plane.
        if (plane.Raycast(ray, out distance))
        {
            return ray.GetPoint(distance);
        }
        return Vector3.zero;
    }

    void FixedUpdate()
    {
        if (!gamePlay.isPlaying())
            return;
        if (isMoving)
        {
            Vector3 vel = movePoint - transform.position;
            // Speed grows with distance up to 0.55 units, then caps: a target 0.2 away gives 0.2 *
            // moveSpeed * deltaTime, and one 3 away gives 0.55 * moveSpeed * deltaTime.
            GetComponent<Rigidbody>().velocity = vel.normalized * Mathf.Min(vel.magnitude, 0.55f) * moveSpeed * Time.deltaTime;
        }
        else
            GetComponent<Rigidbody>().velocity = Vector3.forward * freeSpeed * Time.deltaTime;
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.collider.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            // The lookup climbs two parents from the hit collider. Only enemies carrying one of
            // these three components there destroy the vehicle.
            if (col.collider.transform.parent.parent.GetComponent<FlyEnemy>() != null 
                || col.collider.transform.parent.parent.GetComponent<FlyEnemyBomb>() != null
                || col.collider.transform.parent.parent.GetComponent<SimpleFlyEnemy>() != null)
                DestroyVehicle();
        }
    }
}
