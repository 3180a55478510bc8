using UnityEngine;

/// <summary>
/// A bullet that flies straight and hurts what it is aimed at: a player's bullet hurts enemies,
/// an enemy's bullet the player's vehicle. It goes on a hit or after lifeTime seconds.
/// </summary>
public class BaseBullet : MonoBehaviour
{
    public bool isEnemyBullet = false;
    public float speed = 15.0f;
    public float lifeTime = 3.0f;

    int power = 1;

    public void SetPower(int value)
    {
        power = value;
    }

    public void Move()
    {
        Move(transform.forward);
    }

    public void Move(Vector3 direction)
    {
        GetComponent<Rigidbody>().velocity = direction.normalized * speed;
        Destroy(gameObject, lifeTime);
    }

    void OnTriggerEnter(Collider other)
    {
        if (isEnemyBullet && other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            other.GetComponentInParent<BaseController>().Hurt(power, transform.position);
            Destroy(gameObject);
        }
        else if (!isEnemyBullet && other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            other.GetComponentInParent<BaseEnemy>().Hurt(power);
            Destroy(gameObject);
        }
    }
}
