/*
 * Pooled object that flies to a Blueberry unit, applies a buff to it and then orbits it.
 * BindToUnit places it on the unit, activates a 1.05 s channel timer and registers it as the
 * unit's previewPotato. While the timer runs, Update flies it to a point above the unit. When the
 * timer finishes, it adds the buff if the unit's stack of that buff is below its maximum, clears
 * the preview and keeps orbiting. If the stack is full, it removes itself from the unit's potatoes
 * list and recycles.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffPotato : PooledObject
{
    private Unit buffTarget;
    private Buff buff;

    /// <summary>
    /// Static fields are initialized before any instance, so channelDuration already holds 1.05
    /// when this instance initializer runs.
    /// </summary>
    private Timer channelTimer = new Timer(channelDuration, 0);
    private float time = 0;

    private static float channelDuration = 1.05f;

    [SerializeField] private float targetHeight = 2;
    [SerializeField] private float flightSpeed = 1;
    [SerializeField] private float orbitRate = 1;
    [SerializeField] private float orbitRadius = 1;
    [SerializeField] private float orbitHeight = 1;
    [SerializeField] private float orbitLerpSpeed = 1;

    public void BindToUnit(Unit U, Buff B)
    {
        buffTarget = U;
        buff = B;
        transform.position = U.transform.position;
        channelTimer.Activate(false);
        ((Blueberry)U).previewPotato = this;
    }

    private void Update()
    {
        if (buffTarget == null) return;
        time += Time.deltaTime;
        Vector3 targetPosition;
        if (channelTimer.done)
        {
            // The orbit angle is time × orbitRate radians. For example, with orbitRate 1 and time
            // π/2, the offset is (0, orbitHeight, orbitRadius).
            targetPosition = buffTarget.Get2DPosition() + new Vector3(orbitRadius * Mathf.Cos(time * orbitRate), orbitHeight, orbitRadius * Mathf.Sin(time * orbitRate));
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, orbitLerpSpeed * Time.deltaTime);
        }
        else
        {
            channelTimer.TimerUpdate();
            targetPosition = buffTarget.Get2DPosition() + Vector3.up * targetHeight;
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, flightSpeed * Time.deltaTime);
            // Checked right after TimerUpdate, so the buff is applied in the frame the channel
            // ends. Later frames take the orbit branch.
            if (channelTimer.done)
            {
                Buff targetBuff = buffTarget.GetBuff(buff);
                if (targetBuff == null || targetBuff.stackCount < targetBuff.maxStackCount)
                {
                    buffTarget.AddBuff(buff);
                    ((Blueberry)buffTarget).previewPotato = null;
                    List<BuffPotato> potatoes = ((Blueberry)buffTarget).potatoes;
                    if (potatoes.Count > 1)
                    {
                        // Adding (2π/3)/orbitRate to the previous entry's time puts this orbit
                        // angle 120° further on. For example, with orbitRate 1 and previous time
                        // 5, this time becomes about 7.094.
                        time = potatoes[potatoes.Count - 2].time + (Mathf.PI * 2 / 3) / orbitRate;
                    }
                }
                else
                {
                    ((Blueberry)buffTarget).potatoes.Remove(this);
                    this.Recycle();
                }
            }
        }
        
    }
}
