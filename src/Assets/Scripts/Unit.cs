/*
 * Runs one reusable unit through loading, play, falling, death and unloading, and keeps its
 * health, buffs, invulnerability and collision agent. LoadForPlay is reached from Start when
 * loadForTesting is set, or from SpawnIngame; it resets the per-life state and registers the
 * collision agent. UnloadForPlay unregisters the agent, recycles the unit, strips every buff and
 * calls back the spawning component. Each frame, Update counts down a death, idles while disabled,
 * carries on a fall, or calls the overridable OnUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

//Everything to do with unit behavior and instance vars. 
[RequireComponent(typeof(SphereCollider))]
public class Unit : LevelLayerObject, IHaveCollisionAgent, IGet2DPosition
{
    public enum Team { Player, Enemy, Neutral }

    /// <summary>
    /// Read each frame through GetExpectedSpeed, which scales it by Time.deltaTime for the
    /// collision agent.
    /// </summary>
    [SerializeField] public float speed;
    protected float baseSpeed;
    [SerializeField] private int maxHealth = 1;
    protected int health;
    [SerializeField] private float mass = 1;
    /// <summary>
    /// Starts as the prefab to copy; the first load swaps it for the spawned instance that all
    /// later calls use.
    /// </summary>
    [SerializeField] protected HPBar hpBar;
    [SerializeField] private bool loadForTesting = false;

    [NonSerialized] public bool canFall = true;
    /// <summary>
    /// Seconds left; while positive, Damage ignores every hit and IsInvulnerable reports true.
    /// </summary>
    protected float invulnerabilityTime = 0f;
    float fallAcceleration = 25f;
    bool falling = false;
    float fallSpeed = 0f;
    float horizontalFallSpeed = 0f;
    Vector3 horizontalFallDirection = Vector3.zero;
    float horizontalFallDistanceTraveled = 0f;

    [NonSerialized] public bool disabled = false;

    public Quaternion pivotManagerRotation = Quaternion.identity;

    [SerializeField] public FacingPivotManager pivotManager;
    [SerializeField] public UnitAnimations animations;
    [SerializeField] public TransformAnimations transformAnimations;
    protected Timer deathTimer = new Timer(3, 0);
    protected CollisionAgent collisionAgent;
    public bool dead = false;

    protected SpawnUnitComponent spawningComponent;

    public bool isPlayer;
    public Team team;

    /// <summary>
    /// Keyed by the buff itself, so adding a buff equal to one already held stacks onto the stored
    /// instance rather than the passed one.
    /// </summary>
    private Dictionary<Buff, Buff> buffs = new Dictionary<Buff, Buff>();

    protected bool canGiveTransferCharge = true;

    // Start is called before the first frame update
    private void Start()
    {
        if(loadForTesting)
        {
            LoadForPlay();
        }
    }

    /// <summary>
    /// Position and spawner are set before LoadForPlay, which then flattens the height to 0;
    /// UnloadForPlay later calls back this spawner.
    /// </summary>
    public void SpawnIngame(Vector3 position, SpawnUnitComponent spawningComponent)
    {
        transform.position = position;
        this.spawningComponent = spawningComponent;
        LoadForPlay();
    }

    protected override void OnFirstTimeLoadForPlay()
    {
        base.OnFirstTimeLoadForPlay();

        health = maxHealth;
        // Instantiates from the prefab reference and overwrites it, so running this again would
        // copy the live bar.
        hpBar = Instantiate(hpBar);
        hpBar.Setup(maxHealth);

        // The agent reads the per-frame speed through the GetExpectedSpeed delegate and is handed
        // OnCollisionAgentMove, which keeps the HP bar following.
        collisionAgent = new CollisionAgent(GetComponent<SphereCollider>(), transform, mass, GetExpectedSpeed, OnCollisionAgentMove);

        if(transformAnimations)
        {
            transformAnimations.OnFirstTimeLoadForPlay();
            transformAnimations.SetParent(this);
        }
    }

    protected override void OnLoadForPlay()
    {
        base.OnLoadForPlay();

        disabled = false;
        dead = false;
        CollisionManager.instance.RegisterAgent(collisionAgent);
        health = maxHealth;
        hpBar.gameObject.SetActive(true);
        hpBar.UpdateVisual(health);

        falling = false;
        fallSpeed = 0f;

        horizontalFallSpeed = 0f;
        horizontalFallDirection = Vector3.zero;
        horizontalFallDistanceTraveled = 0f;
        
        collisionAgent.ClearState();
        pivotManagerRotation = Quaternion.identity;

        // Snaps the unit back to ground height, undoing any drop left over from a fall.
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);

        deathTimer.Complete();

        if(transformAnimations)
        {
            transformAnimations.OnLoadForPlay();
        }

        if(pivotManager != null)
        {
            pivotManager.SetPivotsEnabled(true);
        }
    }

    public override void UnloadForPlay()
    {
        base.UnloadForPlay();

        CollisionManager.instance.UnregisterAgent(collisionAgent);
        Recycle();
        hpBar.HideStun();
        hpBar.gameObject.SetActive(false);

        // Iterates a copy because RemoveBuff deletes from the dictionary, and changing a
        // Dictionary during enumeration throws.
        foreach(Buff b in buffs.Values.ToList())
        {
            RemoveBuff(b, removeAllStacks:true);
        }

        // Null when the unit was loaded from Start rather than through SpawnIngame.
        if(spawningComponent != null)
        {
            spawningComponent.OnUnitRecycle(this);
        }
    }

    void UpdateInvulnerability()
    {
        if(invulnerabilityTime > 0)
        {
            invulnerabilityTime -= Time.deltaTime;
        }
    }

    void CheckForFall()
    {
        if(falling || !canFall)
        {
            return;
        }

        // Casts a 0.25-radius sphere 10 units down from one unit above the position; a miss on the
        // terrain layer starts the fall.
        if(!Physics.SphereCast(new Ray(transform.position + Vector3.up, Vector3.down), 0.25f, 10, LayerLibrary.terrainLayer))
        {
            StartFalling();
        }
    }

    protected virtual void StartFalling()
    {
        falling = true;
        collisionAgent.detectCollisions = false;

        // A wider cast with the full collider radius still finds terrain touching the unit's edge.
        // Summing the offsets from those pieces to the unit gives a drift away from them: a unit
        // at (3,0,0) and one piece at (2,0,0) give (1,0,0).
        RaycastHit[] hits = Physics.SphereCastAll(transform.position + Vector3.up, collisionAgent.GetColliderRadius(), Vector3.down, 10, LayerLibrary.terrainLayer);

        horizontalFallDirection = Vector3.zero;
        for(int i = 0; i < hits.Length; i++)
        {
            horizontalFallDirection += transform.position - hits[i].transform.position;
        }
        horizontalFallDirection.y = 0;
        // Normalizing a zero vector leaves it zero, so with no hits UpdateFall adds no sideways
        // drift.
        horizontalFallDirection.Normalize();
        horizontalFallSpeed = 2f;
    }

    void UpdateFall()
    {
        // Vertical speed grows by 25 per second each second, so starting from 0 the unit passes y
        // = -3 after roughly half a second.
        fallSpeed += fallAcceleration * Time.deltaTime;
        transform.position += fallSpeed * Time.deltaTime * Vector3.down;

        if(horizontalFallDirection.magnitude > 0)
        {
            // Sideways speed climbs at twice the fall acceleration until the unit has drifted one
            // collider radius. After that it decays at half the fall acceleration, never below
            // zero.
            if(horizontalFallDistanceTraveled <= collisionAgent.GetColliderRadius())
            {
                horizontalFallSpeed += fallAcceleration * Time.deltaTime * 2;
            }
            else
            {
                horizontalFallSpeed =Mathf.Max(0, horizontalFallSpeed - fallAcceleration * Time.deltaTime / 2);
            }

            horizontalFallDistanceTraveled += horizontalFallSpeed * Time.deltaTime;

            transform.position += horizontalFallDirection * horizontalFallSpeed * Time.deltaTime;
        }

        // Below -3 the fall counts as a death, and the unit unloads at once without the death
        // timer.
        if(transform.position.y < -3)
        {
            DieFromFall();
        }
    }

    protected virtual void DieFromFall()
    {
        UnloadForPlay();
    }

    protected virtual void OnUpdate()
    {
        UpdateInvulnerability();
    }

    void Update()
    {
        if(!LoadedForPlay)
        {
            return;
        }

        // A dead unit only counts down; once the timer finishes it unloads, and no fall or
        // OnUpdate runs meanwhile.
        if(dead)
        {
            deathTimer.TimerUpdate();
        
            if(deathTimer.done)
            {
                UnloadForPlay();             
            }

            return;
        }

        if(disabled)
        {
            return;
        }

        // A fall takes the place of OnUpdate, so invulnerability stops counting down while
        // falling.
        CheckForFall();
        if(falling)
        {
            UpdateFall();
            return;
        }

        OnUpdate();
    }

    public void OnCollisionAgentMove()
    {
        hpBar.Follow(transform);
    }

    public void AddInvulnerability(float amount)
    {
        // Keeps the longer time instead of adding: 0.3 left plus a 0.25 grant stays 0.3.
        invulnerabilityTime = Mathf.Max(amount, invulnerabilityTime);
    }

    public void Heal(int healing)
    {
        health = Mathf.Min(health + healing, maxHealth);
        hpBar.UpdateVisual(health);
    }

    protected virtual bool OnDamage(int damage, LoseScreen.TextInfo castingMethodText, ActionUnit caster, IParryable parryable, Vector3 velocity, DamageEffect.DamageVisualType damageType)
    {
        collisionAgent.AddVelocity(velocity);

        // The charge given to a player caster is capped at the health left, so a hit of 5 on a
        // unit with 3 health grants 3.
        if(caster != null && caster.isPlayer && canGiveTransferCharge)
        {
            caster.AddPlayerTransferCharge(Mathf.Min(health, damage), hpBar.fullSprite);
        }

        // Health can go below zero; any value at or under zero calls Die.
        health -= damage;
        hpBar.UpdateVisual(health);
        
        if(health <= 0)
        {
            Die();
        }

        return true;
    }

    public bool Damage(int damage, LoseScreen.TextInfo castingMethodText, ActionUnit caster, IParryable parryable, Vector3 velocity, DamageEffect.DamageVisualType damageType=DamageEffect.DamageVisualType.None)
    {
        // Blocked hits still return true; only a buff can make the result false.
        if(invulnerabilityTime > 0 ||  dead)
        {
            return true;
        }
        
        // Each buff may change damage through ref before the next sees it. The first buff that
        // returns false stops the rest and skips OnDamage.
        foreach(var b in buffs.Values.ToList())
        {
            if(!b.OnDamage(ref damage, castingMethodText, caster, parryable, velocity, damageType))
            {
                return false;
            }
        }

        return OnDamage(damage, castingMethodText, caster, parryable, velocity, damageType);
    }

    public virtual void Die()
    {
        dead = true;
        // From here Update only ticks this timer and unloads the unit when it finishes.
        deathTimer.Activate(false);

        if(pivotManager != null)
        {
            SetRotation(pivotManager.GetRotation());
            pivotManager.SetLegTargetDirection(pivotManager.GetRotation() * Vector3.forward);
        }

        if(animations != null)
        {
            animations.SwitchTo("Death");
            animations.SwitchTo("Death", false);
        }
    }

    public void AddBuff(Buff B)
    {
        if(!buffs.ContainsKey(B))
        {
            // A new buff counts its first stack here, and gets its holder before OnStart and
            // OnStackAdded run.
            buffs.Add(B, B);
            buffs[B].stackCount++;
            buffs[B].holder = this;
            buffs[B].OnStart();
            buffs[B].OnStackAdded();
        }
        else
        {
            // At maxStackCount a further add does nothing.
            if(buffs[B].stackCount < buffs[B].maxStackCount)
            {
                buffs[B].stackCount++;
                buffs[B].OnStackAdded();
            }
        }
    }

    public bool HasBuff(Buff B)
    {
        return buffs.ContainsKey(B);
    }

    public Buff GetBuff(Buff B)
    {
        if(!buffs.ContainsKey(B))
        {
            return null;
        }

        return buffs[B];
    }

    public void RemoveBuff(Buff B, bool removeAllStacks=false)
    {
        if(!buffs.ContainsKey(B))
        {
            return;
        }

        int oldStack = buffs[B].stackCount;

        // Without removeAllStacks the loop runs once, so 3 stacks drop to 2. With it the loop goes
        // on to 0, calling OnStackRemoved for each stack.
        while((removeAllStacks && buffs[B].stackCount > 0) || buffs[B].stackCount >= oldStack)
        {
            buffs[B].stackCount--;
            buffs[B].OnStackRemoved();
        }

        // OnFinish runs only once the last stack is gone, just before the buff leaves the
        // dictionary.
        if(buffs[B].stackCount <= 0)
        {
            buffs[B].OnFinish();
            buffs.Remove(B);
        }

    }

    public void SetRotation(Quaternion newRotation)
    {
        // Pivot rotations are saved before the root turns and restored afterwards, so the pivot
        // manager settles their final state.
        if(pivotManager != null)
        {
            pivotManager.SavePivotRotations();
        }

        
        transform.rotation = newRotation;

        if(pivotManager != null)
        {
            pivotManager.RestorePivotRotations();
        }

    }

    public bool IsInvulnerable()
    {
        return invulnerabilityTime > 0;
    }

    public CollisionAgent GetCollisionAgent()
    {
        return collisionAgent;
    }

    public bool IsAgainst(Unit U)
    {
        // Any two different teams count as opposed, Neutral included.
        return team != U.team;
    }

    public void Teleport(Vector3 newPosition)
    {
        transform.position = newPosition;
        // Tells the collision agent about the new position right after setting it.
        collisionAgent.OnMove();
    }

    public Vector3 Get2DPosition()
    {
        return new Vector3(transform.position.x, 0, transform.position.z);
    }

    public float GetExpectedSpeed()
    {
        // Distance per frame: speed 5 with a 0.02 s frame gives 0.1.
        return speed * Time.deltaTime;
    }
}
