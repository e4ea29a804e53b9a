/*
 * A release without active aim cancels the pending basic or special action instead of firing it,
 * and clickCount counts these releases. An aimed release fires normally and resets the count.
 */
using UnityEngine;

public class PlayerInputTutorial : PlayerInput
{
    public int clickCount = 0;

    protected override void AimActive(int currentAbility)
    {
        base.AimActive(currentAbility);

        clickCount = 0;
    }

    protected override void AimNotActive(int currentAbility)
    {
        switch (currentAbility)
        {
            case 0:
                _doBasicAction = false;
                break;
            case 1:
                _doSpecialAction = false;
                break;
            default:
                break;
        }

        clickCount++;
    }
}
