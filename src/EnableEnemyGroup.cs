using UnityEngine;

/// <summary>
/// On an enemy of a group: when it wakes, the other enemies of its group wake with it.
/// </summary>
public class EnableEnemyGroup : MonoBehaviour
{
    public void ActivateGroup()
    {
        foreach (SimpleFlyEnemy enemy in transform.parent.GetComponentsInChildren<SimpleFlyEnemy>())
        {
            if (!enemy.isActivated)
                enemy.ActivateEnemy();
        }
    }
}
