using UnityEngine;

/// <summary>
/// On a group's parent: counts the group's flying enemies still in play.
/// </summary>
public class EnemyGroupCounter : MonoBehaviour
{
    int count;

    void Awake()
    {
        count = GetComponentsInChildren<SimpleFlyEnemy>().Length;
    }

    public void Decrease()
    {
        count--;
    }

    public int getCount()
    {
        return count;
    }
}
