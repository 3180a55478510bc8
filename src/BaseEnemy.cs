using UnityEngine;

/// <summary>
/// Shared enemy logic: life, the stars it is worth, and leaving play killed or missed.
/// </summary>
public class BaseEnemy : MonoBehaviour
{
    public int life = 3;
    public int starsReward = 10;
    public Renderer mainRenderer;
    public GameObject explosionPrefab;

    public bool isActivated = false;

    protected bool isDead = false;
    protected GamePlay gamePlay;

    protected void Init()
    {
        gamePlay = FindObjectOfType<GamePlay>();
    }

    public virtual void ActivateEnemy()
    {
        isActivated = true;
    }

    public void Hurt(int damage)
    {
        if (isDead)
            return;
        life -= damage;
        if (life <= 0)
            ExplodeEnemy();
    }

    protected virtual void ExplodeEnemy()
    {
        GameObject expl = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        Destroy(expl, 2.0f);
        HideEnemy(true);
    }

    /// <summary>
    /// A killed enemy's stars are earned and it may leave a bonus; a missed one's stars are lost.
    /// Either way it leaves play, so the game-over tally no longer counts it.
    /// </summary>
    protected virtual void HideEnemy(bool killed)
    {
        isDead = true;
        isActivated = false;
        if (killed)
        {
            gamePlay.AddEarnedStars(starsReward);
            gamePlay.AddDestroyedEnemy();
            gamePlay.ShowBonus(transform.position);
        }
        else
            gamePlay.AddLostStars(starsReward);
        gameObject.SetActive(false);
    }
}
