/*
 * Sends one target direction to every FacingPivot in the array, and sends a separate direction to
 * an optional leg pivot. It can also snapshot, restore, enable or disable all of their rotations.
 * SavePivotRotations must run before RestorePivotRotations, because restore reads the list that
 * save creates.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacingPivotManager : MonoBehaviour
{

    [SerializeField]
    private FacingPivot[] pivots;
    [SerializeField]
    private FacingPivot legPivot;

    private List<Quaternion> savedRotations;
    private Quaternion savedLegRotation;
    
    private Vector3 targetDirection;

    /// <summary>
    /// Built from the last direction passed to SetTargetDirection, with world up as the up vector;
    /// the leg direction plays no part.
    /// </summary>
    public Quaternion GetRotation()
    {
        return Quaternion.LookRotation(this.targetDirection, Vector3.up);
    }

    public void SetTargetDirection(Vector3 direction)
    {
        this.targetDirection = direction;
        for (int i = 0; i < this.pivots.Length; i++)
        {
            this.pivots[i].SetTargetDirection(direction);
        }
    }

    public void SetLegTargetDirection(Vector3 direction)
    {
        if (this.legPivot != null)
        {
            this.legPivot.SetTargetDirection(direction);
        }       
    }

    public void SavePivotRotations()
    {
        this.savedRotations = new List<Quaternion>();
        for (int i = 0; i < this.pivots.Length; i++)
        {
            this.savedRotations.Add(this.pivots[i].transform.rotation);
        }

        if (this.legPivot != null)
        {
            this.savedLegRotation = this.legPivot.transform.rotation;
        }

    }

    /// <summary>
    /// Matches saved rotations to pivots by index, so the pivots array must keep the order and
    /// length it had when the rotations were saved.
    /// </summary>
    public void RestorePivotRotations()
    {
        for (int i = 0; i < this.savedRotations.Count; i++)
        {
            this.pivots[i].transform.rotation = this.savedRotations[i];
        }

        if (this.legPivot != null)
        {
            this.legPivot.transform.rotation = this.savedLegRotation;
        }
    }

    /// <summary>
    /// A disabled pivot component gets no Update calls, so its rotation stays where it is until it
    /// is enabled again.
    /// </summary>
    public void SetPivotsEnabled(bool enabled)
    {
        for (int i = 0; i < this.pivots.Length; i++)
        {
            this.pivots[i].enabled = enabled;
        }

        if (this.legPivot != null)
        {
            this.legPivot.enabled = enabled;
        }
    }

}
