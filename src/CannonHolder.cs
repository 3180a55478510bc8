using UnityEngine;

/// <summary>
/// Groups cannons so they are switched on and off together; the flag reports the last call.
/// </summary>
public class CannonHolder : MonoBehaviour {
    public Cannon[] cannons;
    private bool activated = false;

    public void ActivateCannons() {
        for (int i = 0; i < cannons.Length; i++) {
            cannons[i].Activate();
        }
        activated = true;
    }
    
    public void DeactivateCannons() {
        for (int i = 0; i < cannons.Length; i++) {
            cannons[i].Deactivate();
        }
        activated = false;
    }
    
    public bool isActivated() {
        return activated;
    }
    
    public void FireAll() {
        for (int i = 0; i < cannons.Length; i++) {
            cannons[i].Fire();
        }
    }
    
    public void FireRandom() {
        cannons[Random.Range(0, cannons.Length)].Fire();
    }
    
    /// <summary>
    /// Each call cuts the interval by 10%, e.g. 1.0 s then 0.9 s then 0.81 s; reactivating active
    /// cannons also restarts the start delay, and deactivated ones stay off.
    /// </summary>
    public void IncreaseFireRate() {
        foreach (Cannon cannon in cannons) {
            cannon.Deactivate();
            cannon.fireRate = cannon.fireRate * 0.9f;
            if (activated)
                cannon.Activate();
        }
    }
}
