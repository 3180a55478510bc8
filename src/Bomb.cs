using UnityEngine;

/// <summary>
/// A dropped bomb, tagged "Bomb"; power is the life a hit costs the player's vehicle.
/// </summary>
public class Bomb : MonoBehaviour
{
    public static int power = 2;
}
