/*
 * Takes over the splat from the previous attack component while a charge is held. For a player
 * caster, the splat flashes yellow from the start and switches colour once the elapsed share of
 * the hold passes Action.holdChargedRatio. On cancel or finish the flashing stops, and if
 * recycleOnFinish is set the splat is recycled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SearchHoldComponent : AttackComponent
{
    private bool colorChanged;
    private bool recycleOnFinish;

    public SearchHoldComponent(AttackComponent previousComponent, bool recycleOnFinish = false) : base(previousComponent)
    {
        this.recycleOnFinish = recycleOnFinish;
    }

    public override void OnStart()
    {
        base.OnStart();
        // Needs a previous component that holds a splat, since this type's only constructor chains
        // from one.
        this.splat = this.previousComponent.GetSplat();

        if (this.caster.isPlayer)
        {
            this.splat.StartFlashing(10f, new Color(1f, 1f, 0));
        }
        
        this.colorChanged = false;
    }

    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);

        // (maxTime - currentTime) / maxTime is the elapsed share. For example, maxTime 2 with
        // currentTime 0.5 gives 0.75. colorChanged limits the switch to once per start.
        if (!colorChanged && (maxTime - currentTime) / maxTime > Action.holdChargedRatio)
        {
            this.colorChanged = true;

            if (this.caster.isPlayer)
            {
                this.splat.ChangeFlashColor(new ColorHSV(0f, 0.6f, 1f, 1f));
            }
            
        }
        
    }

    public override void OnCancel()
    {
        base.OnCancel();

        // Unlike OnFinish, cancel checks for a missing splat before stopping the flash or
        // recycling.
        if (this.splat != null)
        {
            this.splat.StopFlashing();

            if (this.recycleOnFinish)
            {
                this.splat.Recycle();
            }
        }
        
    }

    public override void OnFinish()
    {
        base.OnFinish();

        this.splat.StopFlashing();

        if (this.recycleOnFinish)
        {
            this.splat.Recycle();
        }
    }

}
