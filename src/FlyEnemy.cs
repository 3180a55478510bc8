using UnityEngine;

/// <summary>
/// Flying enemy that fires its cannons while it flies its path.
/// </summary>
public class FlyEnemy : SimpleFlyEnemy
{
    public CannonHolder cannonHolder;

    public override void ActivateEnemy()
    {
        base.ActivateEnemy();
        cannonHolder.ActivateCannons();
    }

    protected override void HideEnemy(bool killed)
    {
        cannonHolder.DeactivateCannons();
        base.HideEnemy(killed);
    }
}
