/*
 * Turns AI decisions into Commands. Attacks aim at the player's current or predicted position, and
 * movement commands take a direction from TargetLibrary. While the player can be ranged, movement
 * may be overridden by a periodic strafe. The strafe state sits in the caster's AIStatus under the
 * key Strafe, as a 0 to 1 charge value plus a stored direction.
 */
using UnityEngine;

public class CommandLibrary {
	public static Command Wait(){
		return new Command(Command.Type.Movement, Vector3.zero);
	}
	public static Command Attack(ActionUnit caster){
		// When the primary is neither ready nor channeling this falls back to the same idle
		// command as Wait.
		return caster.PrimaryAction.ReadyOrChannel() ? new Command(Command.Type.PrimaryNoParry, TargetLibrary.PlayerPos()) : new Command(Command.Type.Movement, Vector3.zero);
	}
    public static Command Parry(ActionUnit caster){
		return new Command(Command.Type.Primary, TargetLibrary.PlayerPos());
	}
    public static Command LeadingAttack(ActionUnit caster, float timeHorizon, bool random = false){
		return caster.PrimaryAction.ReadyOrChannel() ? new Command(Command.Type.PrimaryNoParry, TargetLibrary.TargetPlayer(timeHorizon, random)) : new Command(Command.Type.Movement, Vector3.zero);
	}
	public static Command HoldAttack(ActionUnit caster)
	{
		return new Command(Command.Type.PrimaryNoParry, TargetLibrary.PlayerPos());
	}
	public static Command HoldAttackNoCharge(ActionUnit caster)
	{
		return new Command(Command.Type.PrimaryNoChargeNoParry, TargetLibrary.PlayerPos());
	}
	public static Command MoveToPlayer(AIStatus status){
		return GetStrafeAdjustedMovement(status, new Command(Command.Type.Movement, TargetLibrary.MoveToPlayerPos(status)));
	}
	public static Command StayAtRange(AIStatus status, float range = 5){
		return GetStrafeAdjustedMovement(status, new Command(Command.Type.Movement, TargetLibrary.StayAtRange(status, range)));
	}
	public static Command StayAtRangeSurround(AIStatus status){
		return GetStrafeAdjustedMovement(status, new Command(Command.Type.Movement, TargetLibrary.StayAtRangeSurround(status)));
	}

	private static float strafeChargeRate = 0.5f;
	private static float strafeDecayRate = 1.4f;
	private static Command GetStrafeAdjustedMovement(AIStatus status, Command inCommand){
		if(!Main.player.CanBeRanged())
			return inCommand;
		// Each difficulty level raises the factor by 0.075; e.g. level 4 gives 1.3.
		UpdateStrafeStatus(status, 1 + (status.AIDifficultyLevel * 0.075f));
		Vector3 strafeVec = status.GetStochasticVector("Strafe");
		if(strafeVec.sqrMagnitude <= 0.1f)
			return inCommand;
		return new Command(Command.Type.Movement, strafeVec.normalized);
	}
	/// <summary>
	/// With no strafe, the charge rises by strafeChargeRate times factor per second, and at 1 a
	/// direction is picked. While strafing it drains at strafeDecayRate over factor, and at 0 the
	/// vector is cleared. E.g. factor 1.3 gives about 1.54 s of charging and 0.93 s of strafing. If
	/// no direction is found the charge stays at 1 and a new pick is tried each frame.
	/// </summary>
	private static void UpdateStrafeStatus(AIStatus status, float strafeFactor = 1){
		Vector3 strafeVec = status.GetStochasticVector("Strafe");
		// if you're basically not strafing
        if(strafeVec.sqrMagnitude < 0.1f){
			// if you're ready to strafe
			if(status.StochasticAdd("Strafe", 0, Time.deltaTime * strafeChargeRate * strafeFactor, 0, 1) >= 1)
				status.stochasticVectors["Strafe"] = GetStrafeVector(status, strafeFactor);
		} else { // actively straifing
			if(status.StochasticAdd("Strafe", 0, -Time.deltaTime * strafeDecayRate / strafeFactor, 0, 1) <= 0)
				status.stochasticVectors["Strafe"] = Vector3.zero;
		}
	}
	private static Vector3 GetStrafeVector(AIStatus status, float strafeFactor){
		Vector3 toPlayer = (Main.player.Get2DPosition() - status.caster.Get2DPosition()).normalized;
		Vector3 sideways = Vector3.Cross(toPlayer, Vector3.up) * (Random.value < 0.5f ? 1 : 1);
		bool foundStrafe;
		// Probes 4 angles per side starting perpendicular to the player and skips directions
		// pointing away from the player. The probe length is speed times factor over
		// strafeDecayRate, times 1.25.
		Vector3 strafeVec = (TargetLibrary.TryDirections(status.caster, status.caster.Get2DPosition() + sideways, 4, status.caster.speed * (1f / strafeDecayRate * strafeFactor) * 1.25f, out foundStrafe, toPlayer) - status.caster.Get2DPosition()).normalized;
		return foundStrafe ? strafeVec : Vector3.zero;
	}
}
