/*
 * Gives the target units for a position and direction, and places a matching splat.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ISearchArea
{
    List<Unit> GetTargets(Vector3 position, Vector3 direction, float normalizedTime = 1f);
    void PlaceSplat(Splat splat, Vector3 casterPosition, Vector3 offset, Vector3 direction, Transform follow);
}
