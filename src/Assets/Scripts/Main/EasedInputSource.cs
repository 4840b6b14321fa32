/*
 * Wraps another InputSource and eases its control axes. Each call moves the stored axes toward the
 * base input by at most acceleration times the wall-clock seconds since the previous call. Every
 * other query passes straight through, and these members are reachable only through InputSource.
 */
using System;
using UnityEngine;

public class EasedInputSource : InputSource
{
    private InputSource baseInput;
    private float acceleration;

    private DateTime lastTime;
    private Vector3 lastAxes;

    public EasedInputSource(InputSource baseInput, float acceleration){
        this.baseInput = baseInput;
        this.acceleration = acceleration;
        this.lastTime = DateTime.UtcNow;
        this.lastAxes = Vector3.zero;
    }

    Vector3 InputSource.GetControlAxes(){
        DateTime Now = DateTime.UtcNow;
        float dt = (float)(Now - lastTime).TotalSeconds;
        lastTime = Now;
        Vector3 diff = baseInput.GetControlAxes() - lastAxes;
        // E.g. acceleration 4 with 0.05 s elapsed allows a step of 0.2, so axes at zero chasing
        // (1,0,0) become (0.2,0,0).
        lastAxes = lastAxes + diff.normalized * Mathf.Min(diff.magnitude, acceleration * dt);
        return lastAxes;
    }
    Vector3 InputSource.GetActionTarget(){
        return baseInput.GetActionTarget();
    }
    bool InputSource.GetPrimaryInput(){
        return baseInput.GetPrimaryInput();
    }
    bool InputSource.GetSecondaryInput(){
        return baseInput.GetSecondaryInput();
    }
    public InputSource GetBaseInput() {
        return baseInput;
    }
    bool InputSource.CanParry() {
        return baseInput.CanParry();
    }
    bool InputSource.CanCharge() {
        return baseInput.CanCharge();
    }
}
