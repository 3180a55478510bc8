using System.Collections;
using UnityEngine;

/// <summary>
/// Flying enemy that drops a bomb every dropRate seconds of play while it flies its path.
/// </summary>
public class FlyEnemyBomb : SimpleFlyEnemy
{
    public GameObject bombPrefab;
    public float dropRate = 1.5f;
    public float bombLifeTime = 5.0f;

    public override void ActivateEnemy()
    {
        base.ActivateEnemy();
        StartCoroutine(DropBombs());
    }

    IEnumerator DropBombs()
    {
        // Hiding the enemy deactivates it, which ends this loop.
        while (true)
        {
            yield return new WaitForSeconds(dropRate);
            if (gamePlay.isPlaying())
            {
                GameObject bomb = Instantiate(bombPrefab, transform.position, bombPrefab.transform.rotation);
                Destroy(bomb, bombLifeTime);
            }
        }
    }
}
