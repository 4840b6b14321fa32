/*
 * On start, takes a unit from the pool and gives it the caster's team or the neutral team. It then
 * spawns the unit at the caster's 2D position plus the activation offset and adds it to
 * Main.spawnedUnits. lastSpawnedUnit holds the newest spawn until OnUnitRecycle reports that same
 * unit.
 */
using UnityEngine;

public class SpawnUnitComponent : ActionComponent
{
    private ObjectPool<Unit> unitPool;
    private Unit caster;
    private Vector3 location;
    private bool neutral;
    public Unit lastSpawnedUnit;

    public SpawnUnitComponent(Unit caster, ObjectPool<Unit> unitPool, bool neutral = false)
    {
        this.caster = caster;
        this.unitPool = unitPool;
        this.neutral = neutral;
    }

    public override void Activate(Vector3 position, Vector3 direction)
    {
        base.Activate(position, direction);
        // The location is fixed at activation, so caster movement between activation and start
        // does not move the spawn point.
        this.location = caster.Get2DPosition() + position;
    }

    public override void OnStart()
    {
        base.OnStart();
        Unit unit = unitPool.Give();
        unit.team = this.neutral ? Unit.Team.Neutral: caster.team;
        unit.SpawnIngame(this.location, this);
        this.lastSpawnedUnit = unit;
        Main.spawnedUnits.Add(unit);
    }

    public Unit GetLastSpawnedUnit()
    {
        return this.lastSpawnedUnit;
    }

    public void OnUnitRecycle(Unit U)
    {
        // A recycle report for any other unit leaves the reference unchanged.
        if (this.lastSpawnedUnit == U)
        {
            this.lastSpawnedUnit = null;
        }
    }
}
