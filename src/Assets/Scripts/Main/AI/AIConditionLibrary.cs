/*
 * Stateless predicates that AI strategies test each frame, comparing the caster against the global
 * Main.player. They cover readiness of the primary and secondary actions, distance and facing
 * angle to the player, parry windows, and whether straight paths toward the player are free of
 * holes or walls. They only read state; the path checks are delegated to TargetLibrary and
 * Pathing.
 */
using System;
using UnityEngine;

public class AIConditionLibrary {    
	/// <summary>
	/// readyBonusDist is added to range only while the action is channeling rather than Ready. E.g.
	/// range 3 with bonus 1 needs a distance under 3 when ready but under 4 while channeling.
	/// </summary>
	public static bool CanAttack(ActionUnit caster, float range, float primaryTravelDistance, float readyBonusDist = 0){
		if(caster.PrimaryAction.ReadyOrChannel()){
			if(Vector3.Distance(caster.Get2DPosition(), Main.player.Get2DPosition()) < range + (caster.PrimaryAction.Ready() ? 0 : readyBonusDist)){
				return CheckPrimaryTravelPath(caster, primaryTravelDistance);
			}
		}
		return false;
	}
	/// <summary>
	/// Passes no readyBonusDist, then also requires a wall-free line toward the player, checked
	/// over up to range with the missile's radius instead of the caster's.
	/// </summary>
	public static bool CanRangedAttack(ActionUnit caster, float range, float primaryTravelDistance, float missileRadius){
		return CanAttack(caster, range, primaryTravelDistance) && TargetLibrary.CheckStraightPathToPlayerWallsOnly(caster, range, missileRadius);
	}
	/// <summary>
	/// A travel distance within 0.01 of zero counts as none, so the hole check is skipped and the
	/// path passes.
	/// </summary>
	public static bool CheckPrimaryTravelPath(ActionUnit caster, float primaryTravelDistance){
		if(Mathf.Abs(primaryTravelDistance) > 0.01f)
			return TargetLibrary.CheckStraightPathToPlayerHolesOnly(caster, primaryTravelDistance);
		return true;
	}
	public static bool WontBeParried(ActionUnit caster){
		return !caster.CanBeParried() || !Main.player.CanParry();
	}
	/// <summary>
	/// Refuses to parry while a primary combo is available, so the combo takes precedence.
	/// </summary>
	public static bool CanParry(ActionUnit caster){
		return caster.PrimaryAction.ReadyOrChannel() && caster.CanParry() && Main.player.CanBeParried() && !caster.CanPrimaryCombo();
	}
	/// <summary>
	/// The player's position is projected timeHorizon ahead. Walls are checked by default and holes
	/// only when asked, both with the caster's collider radius.
	/// </summary>
	public static bool CanReachPlayer(ActionUnit caster, float distance, float timeHorizon = 0, bool walls = true, bool holes = false){
		Vector3 predictedPlayerPos = Main.player.Get2DPosition();
		predictedPlayerPos += Main.player.GetExpectedTravel(timeHorizon);
		return Vector3.Distance(caster.transform.position, predictedPlayerPos) <= distance && (!walls || Pathing.DirectPathHasNoWalls(caster.transform.position, predictedPlayerPos, caster.GetCollisionAgent().GetColliderRadius())) && (!holes || Pathing.DirectPathHasNoHoles(caster.transform.position, predictedPlayerPos, caster.GetCollisionAgent().GetColliderRadius()));
	}
	public static bool CanSimpleSecondary(AIStatus status){
		return status.caster.SecondaryAction.Ready() && !status.caster.CanSecondaryCombo() && !status.caster.CanSecondaryChargedCombo();
	}
	public static bool HoldingAttack(ActionUnit caster)
	{
		return caster.PrimaryAction.CheckStageType(ActionStage.Type.Hold);
	}
	public static bool HoldingIsCharging(ActionUnit caster)
	{
		// True at the very start of the hold (ratio 0), or once the remaining fraction, 1 minus
		// the ratio, has fallen to Action.holdChargedRatio or below.
		return caster.PrimaryAction.GetTimeRatio(ActionStage.Type.Hold) == 0 || 1 - caster.PrimaryAction.GetTimeRatio(ActionStage.Type.Hold) <= Action.holdChargedRatio;
	}
	public static bool DontParry(ActionUnit caster){
		// True when any reason to skip parrying holds: either side cannot parry, the player is
		// beyond DangerRange plus two caster radii, or the danger is further off than
		// parryDuration.
		return !caster.CanParry() || !Main.player.CanBeParried() || Vector3.Distance(caster.Get2DPosition(), Main.player.Get2DPosition()) > Main.player.DangerRange() + caster.GetCollisionAgent().GetColliderRadius() * 2 || Main.player.AdvancedTimeToDanger() > caster.parryDuration;
	}
	public static bool CanPerformPrimaryCombo(ActionUnit caster){
		return (caster.PrimaryAction.Ready() && caster.SecondaryAction.ReadyOrChannel()) || caster.CanPrimaryCombo();
	}
	public static bool CanPerformSecondaryCombo(ActionUnit caster){
		return (caster.SecondaryAction.Ready() && caster.PrimaryAction.ReadyOrChannel()) || caster.CanSecondaryCombo();
	}
	public static bool TargetWithinSweep(ActionUnit caster, float sweep){
		// Acos gives radians from 0 to pi, so sweep is an angle in radians measured from
		// actionFacing to either side.
		return Mathf.Acos(Vector3.Dot((Main.player.Get2DPosition() - caster.Get2DPosition()).normalized, caster.actionFacing)) < sweep;
	}
	public static float GetTargetSweep(ActionUnit caster){
		return Mathf.Acos(Vector3.Dot((Main.player.Get2DPosition() - caster.Get2DPosition()).normalized, caster.actionFacing));
	}
	/// <summary>
	/// MinDistance and MaxDistance are complementary: for the same distance exactly one of them is
	/// true.
	/// </summary>
	public static bool MinDistance(ActionUnit caster, float distance){
		return Vector3.Distance(caster.Get2DPosition(), Main.player.Get2DPosition()) >= distance;
	}
	public static bool MaxDistance(ActionUnit caster, float distance){
		return Vector3.Distance(caster.Get2DPosition(), Main.player.Get2DPosition()) < distance;
	}
	public static bool NoHolesOnPath(ActionUnit caster, Vector3 targetLocation){
		return Pathing.DirectPathHasNoHoles(caster.Get2DPosition(), targetLocation, caster.GetCollisionAgent().GetColliderRadius());
	}
}
