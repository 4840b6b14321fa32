/*
 * Computes target points and movement directions for AI casters relative to the global player.
 * These include mirrored retreat points, flanking points, predicted player positions, and
 * range-keeping and surround moves made through the caster's PathingAgent. It also provides
 * straight-path checks for holes or walls, a fan search for open directions, and nearby wall
 * colliders cached in the caster's AIStatus. Distances mostly use Get2DPosition, though some
 * offsets start from transform.position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TargetLibrary {

    public static Vector3 TargetAwayFromPlayer(Unit caster, float jitterRange){
		// Reflects the player's position through the caster. The jitter only adds to x and z, each
		// by up to jitterRange.
		return caster.transform.position + (caster.transform.position - Main.player.Get2DPosition()) + new Vector3(Random.value, 0, Random.value) * jitterRange;
	}
	public static Vector3 TargetSecondaryForBackstab(Unit caster, float sideRange = 2){
		Vector3 diff = Main.player.Get2DPosition() - caster.transform.position;
		// Picks a point sideRange to a random side of the player, perpendicular to the line from
		// the caster.
		return Main.player.Get2DPosition() + Vector3.Cross(diff, Vector3.up).normalized * (Random.value < 0.5f ? 1 : -1) * sideRange;
	}
	public static Vector3 PlayerPos(){
		return Main.player.Get2DPosition();
	}
	public static Vector3 MoveToPlayerPos(AIStatus status){
		return status.agent.GetPathingMovement(Main.player.transform);
	}
	/// <summary>
	/// A band of range ± buffer avoids oscillation. With the defaults it approaches beyond 6.33,
	/// paths toward a point one unit further from the player under 5.67, and otherwise returns
	/// zero.
	/// </summary>
	public static Vector3 StayAtRange(AIStatus status, float range = 6, float buffer = 0.33f){
		float d = Vector3.Distance(Main.player.Get2DPosition(), status.caster.transform.position);
		if(d > range + buffer)
			return MoveToPlayerPos(status);
		if(d < range - buffer)
			return status.agent.GetPathingMovement(status.caster.transform.position + (status.caster.transform.position - PlayerPos()).normalized);
		return Vector3.zero;
	}
	public static Vector3 SurroundPressureVector(Unit caster){
		// Every other enemy in the list returned for radius 30 adds a unit vector pointing away
		// from it, whatever its distance. The sum is normalized, and is zero if there are none.
		List<Unit> friends = Main.FilterEnemiesByDistance(caster.transform.position, 30);
		Vector3 finalPressure = Vector3.zero;
		foreach(Unit friend in friends){
			if(friend == caster)
				continue;
			finalPressure += (caster.transform.position - friend.transform.position) / Vector3.Distance(caster.transform.position, friend.transform.position);
		}
		return finalPressure.normalized;
	}
	public static Vector3 SurroundMovementVector(AIStatus status){
		Vector3 pressureVector = SurroundPressureVector(status.caster);
		Vector3 distVec = (status.caster.transform.position - Main.player.Get2DPosition()).normalized;
		Vector3 surroundVec = Vector3.Cross(distVec, Vector3.up).normalized;
		// Projecting onto the tangent around the player keeps only the sideways push, so spreading
		// out circles the player without changing range.
		return Vector3.Dot(pressureVector, surroundVec) * surroundVec;
	}
	public static Vector3 StayAtRangeSurround(AIStatus status, float range = 6, float buffer = 0.33f){
		Vector3 toPlayerCorrection = StayAtRange(status, range, buffer);
		// Range correction takes priority; the surround move applies only inside the band, and
		// only when its projection exceeds 0.15.
		if(Vector3.Magnitude(toPlayerCorrection) > 0)
			return toPlayerCorrection;
		Vector3 surroundCorrection = SurroundMovementVector(status);
		if(Vector3.Magnitude(surroundCorrection) > 0.15f)
			return status.agent.GetPathingMovement(status.caster.transform.position + surroundCorrection.normalized);
		return Vector3.zero;
	}
	public static Vector3 TargetPlayerWithJitter(float timeHorizon, float jitterRange) {
		return TargetPlayer(timeHorizon) + new Vector3(Random.value, 0, Random.value) * jitterRange;
	}
	public static Vector3 GetClosestPathable(Unit caster, Vector3 pos) {
		return Pathing.instance.GetClosestPoint(pos, caster.GetCollisionAgent().GetColliderRadius()).pos;
	}
	public static bool CheckStraightPathToPlayerHolesOnly(Unit caster, float distance, float radius = -1){
		Vector3 path2dDiff = Main.player.Get2DPosition() - caster.Get2DPosition();
		float colliderRadius = radius >= 0 ? radius : caster.GetCollisionAgent().GetColliderRadius();
		// The checked segment is capped at the gap between colliders and never negative. E.g. with
		// the player 5 away, both radii 0.5 and distance 10, it checks 4 units.
		return Pathing.DirectPathHasNoHoles(caster.transform.position, caster.transform.position + path2dDiff.normalized * Mathf.Max(0, Mathf.Min(distance, path2dDiff.magnitude - colliderRadius - Main.player.GetCollisionAgent().GetColliderRadius())), colliderRadius);
	}
	public static bool CheckStraightPathToPlayerWallsOnly(Unit caster, float distance, float radius = -1){
		Vector3 path2dDiff = Main.player.Get2DPosition() - caster.Get2DPosition();
		float colliderRadius = radius >= 0 ? radius : caster.GetCollisionAgent().GetColliderRadius();
		return Pathing.DirectPathHasNoWalls(caster.transform.position, caster.transform.position + path2dDiff.normalized * Mathf.Max(0, Mathf.Min(distance, path2dDiff.magnitude - colliderRadius - Main.player.GetCollisionAgent().GetColliderRadius())), colliderRadius);
	}
	public static Vector3 TargetPlayer(float timeHorizon, bool random = false) {
		// With random set, the horizon is scaled by a uniform value from 0 to 1.
		return Main.player.Get2DPosition() + Main.player.GetExpectedTravel((random ? Random.value : 1) * timeHorizon);
	}

	public static Vector3 TryDirections(Unit caster, Vector3 startPos, int numDirectionsEachSide, float distance, out bool foundResult, Vector3 referenceVector = new Vector3()) {
		Vector3 finalRight = (startPos - caster.Get2DPosition()).normalized;
		Vector3 finalLeft = finalRight;
		// Each side spans 180 degrees in numDirectionsEachSide steps. With 4 the step is 60
		// degrees, so angles 0, ±60, ±120 and ±180 are probed, right before left.
		float deltaAngle = 180f / (numDirectionsEachSide - 1);
		// A reference vector shorter than about 0.32 is ignored. Otherwise, directions whose dot
		// product with it is below -0.1 are skipped.
		bool usingReference = referenceVector.sqrMagnitude >= 0.1f;
		float colliderRadius = caster.GetCollisionAgent().GetColliderRadius();
		for(int i = 0; i < numDirectionsEachSide; i++) {
			Vector3 rightStrafeDest = caster.transform.position + finalRight * distance;
			if(!usingReference || Vector3.Dot(referenceVector, finalRight) >= -0.1f)
				if(Pathing.DirectPathHasNoHoles(caster.transform.position, rightStrafeDest, colliderRadius)) {
					foundResult = true;
					return rightStrafeDest;
				}
			
			Vector3 leftStrafeDest = caster.transform.position + finalLeft * distance;
			if(!usingReference || Vector3.Dot(referenceVector, finalLeft) >= -0.1f)
				if(Pathing.DirectPathHasNoHoles(caster.transform.position, leftStrafeDest, colliderRadius)) {
					foundResult = true;
					return leftStrafeDest;
				}

			finalRight = Quaternion.Euler(0, deltaAngle, 0) * finalRight;
			finalLeft = Quaternion.Euler(0, -deltaAngle, 0) * finalLeft;
		}

		foundResult = false;
		// On failure it returns startPos unchanged rather than a probed destination.
		return startPos;
	}

	private static float wallCacheUpdatePeriod = 0.25f;
	/// <summary>
	/// Keys include the range to two decimals, so each range keeps its own cache. The overlaps are
	/// recomputed at most every 0.25 s.
	/// </summary>
	private static string CheckCachedWallTargets(AIStatus status, float range){
		string timeKey = "CachedWallTime" + range.ToString("F2");
		string wallKey = "CachedWallTargets" + range.ToString("F2");
		if(!status.stochasticValues.ContainsKey(timeKey) || Time.time - status.stochasticValues[timeKey] > wallCacheUpdatePeriod)
		{
			status.stochasticValues[timeKey] = Time.time;
			status.stochasticReferences[wallKey] = Physics.OverlapSphere(status.caster.Get2DPosition(), range, LayerLibrary.wallLayer);
		}
		return wallKey;
	}
	public static bool HasWallTarget(AIStatus status, float range){
		string wallKey = CheckCachedWallTargets(status, range);
		return ((Collider[]) status.stochasticReferences[wallKey]).Length > 0;
	}
	public static Vector3 GetFurthestWallTarget(AIStatus status, float range){
		string wallKey = CheckCachedWallTargets(status, range);
		Collider[] close = (Collider[]) status.stochasticReferences[wallKey];
		// Starting at the caster's own position means that position is returned when no walls are
		// cached. Ties keep the earlier collider.
		Vector3 result = status.caster.Get2DPosition();
		for(int i = 0; i < close.Length; i++){
			Vector3 pos = close[i].gameObject.transform.position;
			pos = new Vector3(pos.x, 0, pos.z);
			if(Vector3.Distance(status.caster.Get2DPosition(), pos) > Vector3.Distance(status.caster.Get2DPosition(), result))
				result = pos;
		}
		return result;
	}
}
