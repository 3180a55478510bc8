/*
 * A pickup that pulses in size and checks each frame whether it overlaps the Player layer. On
 * contact it hides itself, plays its sound and credits GamePlay with stars, fire speed or a life,
 * depending on type. If it first falls more than 2 units behind the camera's lower bound, a star
 * pickup adds 5 lost stars instead.
 */
using UnityEngine;

public class Bonus : MonoBehaviour {
    public enum BonusType {Star, Speed, Life};

    public BonusType type;
    /// <summary>
    /// Cleared on pickup or on falling behind, so Update stops testing during the delayed Destroy
    /// and a bonus is not both collected and lost.
    /// </summary>
    private bool isActive = false;

    private GamePlay gamePlay;
    private GameCamera gameCamera;

    private Vector3 capsuleSize = new Vector3(0, 10, 0);
    
    void OnEnable() {
        gamePlay = FindObjectOfType<GamePlay>();
        gameCamera = FindObjectOfType<GameCamera>();
        isActive = true;
        LeanTween.scale(gameObject, transform.localScale * 1.1f, 0.6f).setLoopPingPong();
    }
 
	void Update () {
        if (!isActive)
            return;
        
        // The capsule runs from 10 units above the bonus to 10 units below it, so height
        // differences are ignored. Its radius is half the rendered width less 0.1, so a width of 2
        // gives 0.9.
        if (Physics.CheckCapsule(transform.position + capsuleSize, transform.position - capsuleSize, GetComponent<Renderer>().bounds.size.x/2 - 0.1f, LayerMask.GetMask(new string[] {"Player"})))
            GetBonus();

        if (transform.position.z < gameCamera.getLowerBound(transform.position) - 2) {
            isActive = false;
            if (type == BonusType.Star)
                gamePlay.AddLostStars(5);
            Destroy(gameObject, 1f);
        }
	}
    
    public void GetBonus() {
        isActive = false;
        GetComponent<Renderer>().enabled = false;
        GetComponent<LensFlare>().enabled = false;
        if (GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("sound", 1) == 1)
            GetComponent<AudioSource>().Play();
        AddBonusFeature();
        // The longer delay lets the pickup sound finish while the renderer and flare are already
        // off.
        Destroy(gameObject, 1.5f);
    }
    
    private void AddBonusFeature() {
        if (type == BonusType.Star)
            gamePlay.AddEarnedStars(5);
        else if (type == BonusType.Speed) {
            gamePlay.getPlayer().IncreaseFireSpeed();
            gamePlay.IncreaseSpeedBonus();
        } else if (type == BonusType.Life) {
            gamePlay.getPlayer().IncreaseLife();
            gamePlay.IncreaseLifeBonus();
        }
    }
}
