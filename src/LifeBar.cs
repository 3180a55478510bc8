using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the vehicle's life as the filled share of its Image.
/// </summary>
public class LifeBar : MonoBehaviour
{
    float maxLife = 1.0f;

    public void SetMaxLife(float life)
    {
        maxLife = life;
    }

    public float GetMaxLife()
    {
        return maxLife;
    }

    public void ShowPercentage(float life)
    {
        GetComponent<Image>().fillAmount = life / maxLife;
    }
}
