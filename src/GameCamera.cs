using UnityEngine;

/// <summary>
/// Level camera. Once moving it drifts along +z at the pace of the vehicles' free drift, and tells
/// where the bottom edge of its view meets a horizontal plane.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public float speed = 100.0f;

    bool isMoving = false;

    public void Move()
    {
        isMoving = true;
    }

    void FixedUpdate()
    {
        // Vehicles drift with velocity forward * speed * deltaTime, which covers that velocity
        // times deltaTime each fixed step.
        if (isMoving)
            transform.position += Vector3.forward * speed * Time.deltaTime * Time.deltaTime;
    }

    public float getLowerBound(Vector3 point)
    {
        Ray ray = GetComponent<Camera>().ViewportPointToRay(new Vector3(0.5f, 0, 0));
        Plane plane = new Plane(Vector3.up, point);
        float distance = 0;
        plane.Raycast(ray, out distance);
        return ray.GetPoint(distance).z;
    }

    public float getLowerBound()
    {
        return getLowerBound(Vector3.zero);
    }
}
