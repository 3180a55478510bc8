/*
 * Drives a ground or water player vehicle with two separate fingers, matched by fingerId. A touch
 * that starts on a collider tagged Controls becomes the steering finger, a touch on a Bonus
 * collider collects that bonus, and a touch that hits neither layer becomes the aiming finger.
 * Steering sets moveDirection toward the finger's point on the vehicle's plane; FixedUpdate turns
 * it into capped velocity and ChangeRotation into a yaw. Aiming points each movable cannon at the
 * finger. Each playing frame also turns the front wheels and destroys the vehicle once the
 * camera's lower bound passes it.
 */
using UnityEngine;

public class LandController : BaseController
{
    public enum VehicleType
    {
        Land,
        Water2Cannons,
        Water4Cannons
    }

    /// <summary>
    /// isCannonMovable uses this to decide which cannons the aiming finger may turn.
    /// </summary>
    public VehicleType vehicleType;

    public float moveSpeed = 500.0f;
    public float rotationSpeed = 10.0f;
    public float cannonRotationSpeed = 20.0f;

    public bool rotateWheels = true;

    float frontWheelsRotationSpeed = 10.0f;
    Vector3 movePosition = Vector3.zero;
    Vector3 moveDirection = Vector3.zero;
    bool isMoving = false;

    public Transform[] cannonObjects;
    /// <summary>
    /// Holds one aim vector per entry of cannonObjects. Start fills every entry with forward, so
    /// cannons face ahead until the first aiming touch.
    /// </summary>
    Vector3[] cannonDirections;
    public Transform frontLeftWheel;
    public Transform frontRightWheel;

    /// <summary>
    /// fingerId of the steering touch, or -1 when no finger steers. worldTouchID does the same for
    /// the aiming touch.
    /// </summary>
    int playerTouchID = -1;
    int worldTouchID = -1;
    Vector2 touchStartPoint;
    GameCamera cam;

    void Start()
    {
        cannonDirections = new Vector3[cannonObjects.Length];
        for (int i = 0; i < cannonDirections.Length; i++)
        {
            cannonDirections[i] = Vector3.forward;
        }
        cam = GameObject.FindObjectOfType<GameCamera>();
    }

    void Update()
    {
        if (!gamePlay.isPlaying())
            return;
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    Ray ray = Camera.main.ScreenPointToRay(touch.position);
                    RaycastHit hit;
                    // Only colliders on the Controls and Bonus layers within 100 units are tested.
                    // A miss means the touch landed on open world and becomes an aiming touch.
                    if (Physics.Raycast(ray, out hit, 100.0f, LayerMask.GetMask("Controls", "Bonus")))
                    {
                        if (hit.collider.tag == "Controls")
                        {
                            // A second finger on the controls is ignored while one already steers.
                            if (playerTouchID == -1)
                            {
                                playerTouchID = touch.fingerId;
                                touchStartPoint = touch.position;
                            }
                        }
                        else if (hit.collider.tag == "Bonus")
                        {
                            hit.collider.GetComponent<Bonus>().GetBonus();
                        }
                    }
                    else
                    {
                        // Cannon directions are set on the first frame of the aiming touch and
                        // then updated while it moves or rests.
                        if (worldTouchID == -1)
                        {
                            for (int i = 0; i < cannonObjects.Length; i++)
                            {
                                cannonDirections[i] = getDirection(touch.position, cannonObjects[i]);
                            }
                            worldTouchID = touch.fingerId;
                        }
                    }
                }
                else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    if (playerTouchID != -1 && touch.fingerId == playerTouchID)
                    {
                        // The 15 pixel dead zone keeps a tap on the controls from moving the
                        // vehicle. Once moving, small offsets still steer. Example: start
                        // (100,200) and current (110,210) are about 14.1 pixels apart, so nothing
                        // moves yet.
                        if (isMoving || Vector2.Distance(touchStartPoint, touch.position) >= 15)
                        {
                            movePosition = getMovePosition(touch.position);
                            // moveDirection is left unnormalized because FixedUpdate uses its
                            // length for the speed cap.
                            moveDirection = (movePosition - transform.position);
                            isMoving = true;
                        }
                    }
                    else if (worldTouchID != -1 && touch.fingerId == worldTouchID)
                    {
                        for (int i = 0; i < cannonObjects.Length; i++)
                        {
                            cannonDirections[i] = getDirection(touch.position, cannonObjects[i]);
                        }
                    }
                }
            }
            else 
            {
                if (playerTouchID != -1 && touch.fingerId == playerTouchID)
                {
                    // Zeroing moveDirection makes ChangeRotation ease the body back to world
                    // forward after the steering finger lifts.
                    isMoving = false;
                    moveDirection = Vector3.zero;
                    playerTouchID = -1;
                }
                else if (worldTouchID != -1 && touch.fingerId == worldTouchID)
                {
                    worldTouchID = -1;
                }
            }
        }

        // Runs every playing frame, with or without touches, so the body and wheels keep easing
        // toward their last targets.
        RotateCannonToDirection(cannonRotationSpeed);
        ChangeRotation(moveDirection, rotationSpeed);

        CheckPlayerOutOfView();

        if (rotateWheels)
        {
            if (isMoving)
            {
                Vector3 rightDir = transform.TransformDirection(Vector3.right);
                // The sign of the dot with the vehicle's right axis gives the turn side, and
                // within ±0.02 the wheels straighten. Example: a target to the right gives a
                // positive dot and a 15 degree wheel yaw.
                float dot = Vector3.Dot(rightDir, moveDirection);
                if (dot < -0.02f)
                    RotateFrontWheelsY(-15.0f);
                else if (dot > 0.02)
                    RotateFrontWheelsY(15.0f);
                else
                    RotateFrontWheelsY(0.0f);
            }
            else
                RotateFrontWheelsY(0);
        }
    }

    void CheckPlayerOutOfView()
    {
        float bound = cam.getLowerBound();
        // The vehicle is destroyed once the camera's lower bound is more than 1.2 units ahead of
        // it in z.
        if (bound > transform.position.z + 1.2f)
        {
            DestroyVehicle();
        }
    }

    void OnMouseDrag()
    {

    }

    void ChangeRotation(Vector3 direction, float rotationSpeed)
    {
        // With a zero direction the identity target remains, so the body yaws back to world
        // forward. Pitch and roll from LookRotation are dropped, so only yaw changes.
        Quaternion targetRotation = Quaternion.Euler(0, 0, 0);
        if (direction != Vector3.zero)
        {
            targetRotation = Quaternion.LookRotation(direction);

            targetRotation = Quaternion.Euler(0, targetRotation.eulerAngles.y, 0);
        }
        GetComponent<Rigidbody>().MoveRotation(Quaternion.Slerp(GetComponent<Rigidbody>().rotation, targetRotation,
                                    rotationSpeed * Time.deltaTime));
    }

    void RotateFrontWheelsY(float angleY)
    {
        Quaternion rot = Quaternion.Euler(0, angleY, 0);
        frontLeftWheel.localRotation = Quaternion.Slerp(frontLeftWheel.localRotation, rot, frontWheelsRotationSpeed * Time.deltaTime);
        frontRightWheel.localRotation = Quaternion.Slerp(frontRightWheel.localRotation, rot, frontWheelsRotationSpeed * Time.deltaTime);
    }

    void RotateCannonToDirection(float rotationSpeed)
    {
        for (int i = 0; i < cannonObjects.Length; i++)
        {
            if (!isCannonMovable(i))
                continue;
            // Cannons snap straight to the target, keeping only its y angle, without easing.
            Quaternion targetRotation = Quaternion.LookRotation(cannonDirections[i]);

            targetRotation = Quaternion.Euler(0, targetRotation.eulerAngles.y, 0);

            cannonObjects[i].rotation = targetRotation;
        }
    }

    bool isCannonMovable(int cannonID)
    {
        // Land vehicles turn every cannon. On water, cannon 0 always turns. Water2Cannons unlocks
        // the others above upgrade 2. Water4Cannons unlocks cannon 1 at once, cannon 2 above
        // upgrade 1 and cannon 3 only at upgrade 4. Example: Water4Cannons at upgrade 2 turns
        // cannons 0, 1 and 2.
        if (vehicleType == VehicleType.Land)
        {
            return true;
        }
        else if (cannonID == 0)
            return true;
        else if (vehicleType == VehicleType.Water2Cannons)
        {
            if (upgrade > 2)
                return true;
        }
        else if (vehicleType == VehicleType.Water4Cannons)
        {
            if (cannonID == 1)
                return true;
            if (cannonID == 2 && upgrade > 1)
                return true;
            if (cannonID == 3 && upgrade == 4)
                return true;
        }
        return false;
    }

    Vector3 getDirection(Vector3 touchPoint, Transform obj)
    {
        Ray ray = Camera.main.ScreenPointToRay(touchPoint);

        // The plane passes through the cannon's height, so the result is a horizontal vector from
        // the cannon to the touch point. It is Vector3.zero when the ray misses the plane.
        Plane plane = new Plane(Vector3.up, obj.position);
        float distance = 0;
        if (plane.Raycast(ray, out distance))
        {
            Vector3 target = ray.GetPoint(distance);
            return target - obj.position;
        }
        return Vector3.zero;
    }

    Vector3 getMovePosition(Vector3 touchPoint)
    {
        Ray ray = Camera.main.ScreenPointToRay(touchPoint);

        Plane plane = new Plane(Vector3.up, transform.position);
        float distance = 0;
        if (plane.Raycast(ray, out distance))
        {
            return ray.GetPoint(distance);
        }
        return Vector3.zero;
    }

    void FixedUpdate()
    {
        if (gamePlay.isPlaying() && isMoving)
        {
            // Speed scales with the offset length up to 0.55, then caps. Example: an offset of 0.3
            // gives 0.3 * moveSpeed * deltaTime.
            GetComponent<Rigidbody>().velocity = moveDirection.normalized * Mathf.Min(moveDirection.magnitude, 0.55f) * moveSpeed * Time.deltaTime;
        }
        else
            GetComponent<Rigidbody>().velocity = Vector3.forward * freeSpeed * Time.deltaTime;
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.collider.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            // Any collider on the Enemy layer destroys this vehicle, with no check of the enemy's
            // components.
            DestroyVehicle();
        }
    }

}
