/*
 * Drives play around the current level. It keeps shared static state (the level, the player, the
 * canvas, the enemy sets and the spawned units), checks every frame for a win, a loss or a
 * timed-out level, and tears the level down into a win or lose screen. After a win, the next level
 * is preloaded one frame later. After a loss or a preload, the level and the water stay loaded
 * until UnloadSpecial releases them. Transfer mode and the level timer are switched on and off
 * through the referenced UI components.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A negative execution order makes this Awake run before scripts at the default order, so the
/// statics it sets are filled before their own Awake methods run.
/// </summary>
[DefaultExecutionOrder(-1)]
public class Main : MonoBehaviour
{
    public static Main instance;
    public static Level levelInPlay;
    public static Canvas canvas;
    public static MouseTarget mouseTarget;
    public static ActionUnit player;
	public const float easedInputSourceAcceleration = 10;
    /// <summary>
    /// Predicate used by FilterEnemies; a unit is kept when it returns true.
    /// </summary>
    public delegate bool UnitFilter(Unit U);

    public static bool debug = false;

    public static bool ingame = false;

    public static HashSet<ActionUnit> allEnemies = new HashSet<ActionUnit>();
    public static HashSet<ActionUnit> aggroedEnemies = new HashSet<ActionUnit>();

    public static HashSet<Unit> spawnedUnits = new HashSet<Unit>();

    public static bool transferMode = false;

    [SerializeField] public AbilityIcon leftAbilityIcon;

    [SerializeField] public AbilityIcon rightAbilityIcon;

    public int frameIndex;

    [SerializeField] Canvas canvasLink;
    [SerializeField] MouseTarget mouseTargetLink;
    [SerializeField] CameraFollowPlayer playerCamera;
    [SerializeField] PlayerRing playerRing;
    [SerializeField] GameObject pointPrefab;

    [SerializeField] List<BoxCollider> walls;

    [SerializeField] WinScreen winScreen;

    [SerializeField] LoseScreen loseScreen;

    [SerializeField] TransferTimeFreeze timeFreeze;

    [SerializeField] LevelTimer levelTimer;

    [SerializeField] public bool thirdPersonCamera = false;

    /// <summary>
    /// Set when the level and the water still have to be released by UnloadSpecial: after a loss,
    /// or after a next level has been preloaded.
    /// </summary>
    bool toUnload = false;

    /// <summary>
    /// Set by SwitchToWinScreen so the next level is preloaded on the following Update rather than
    /// during the switch itself.
    /// </summary>
    bool preloadNextFrame = false;
    private void Awake()
    {
        canvas = canvasLink;
        mouseTarget = mouseTargetLink;
        instance = this;
        PrefabLibrary.Initialize();
        LevelIO.Initialize();
        levelTimer.Initialize();
        Debug.DrawLine(Vector3.zero, Vector3.up * easedInputSourceAcceleration, new Color(1, 0, 0), 100f);
    }
    void Start()
    {
		 
    }
    void Update()
    {
        // Runs once per win. If the last menu has a next level, that level is preloaded into
        // levelInPlay and the win screen shows its button; otherwise nothing is left for
        // UnloadSpecial to release.
        if (preloadNextFrame) {
            if (LevelMenu.LastMenuHasNextLevel())
            {
                toUnload = true;
                levelInPlay = LevelMenu.instance.PreloadNextLevelFromLastMenu();
                winScreen.ShowNextLevelButton();
            } else
            {
                toUnload = false;
            }
            preloadNextFrame = false;
        }
        if (ingame)
        {
            // Wraps so the counter cycles through 0 to 999; for example 999 becomes 0.
            frameIndex = ((frameIndex + 1) % 1000);
            // The checks run in this order, so an empty enemy set counts as a win even on the
            // frame the player stops being loaded or the timer ends.
            if (allEnemies.Count == 0)
            {
                //Hooray!
                SwitchToWinScreen();
            } else if (!player.LoadedForPlay)
            {
                //Oops
                SwitchToLoseScreen();
            } else if (levelTimer.gameObject.activeSelf && levelTimer.UpdateTimer())
            {
                // Reached only when the timer object is active, meaning the level is timed, and
                // UpdateTimer reported the countdown hitting zero this frame.
                SwitchToLoseScreen();
            }
        }
    }

    public void ShortenLevelTime(float timeLost)
    {
        if (!levelTimer.gameObject.activeSelf)
        {
            return;
        }
        // A positive timeLost is subtracted in place of the frame time, so a penalty can end the
        // level at once.
        if (levelTimer.UpdateTimer(timeLost))
        {
            SwitchToLoseScreen();
        }
    }

    public void SwitchToWinScreen()
    {
        // Only timed levels record a best time, given in whole seconds rounded up by
        // GetElapsedTime.
        if (levelTimer.gameObject.activeSelf){
            levelInPlay.SetBestTime(levelTimer.GetElapsedTime());
        }
        Unload(true);
		winScreen.SwitchTo();
		winScreen.SetWinText(levelTimer.GetElapsedTime(), levelInPlay);
		preloadNextFrame = true;

    }

    public void SwitchToLoseScreen()
    {
        // A partial unload keeps the water and the level loaded; toUnload below leaves their
        // release to UnloadSpecial.
        Unload(false);
        loseScreen.SwitchTo();
        loseScreen.SetLoseText(player.text.causeOfDeathCasterInfo, player.text.causeOfDeathMethodInfo);
        toUnload = true;
    }

    private void Unload(bool fullUnload)
    {
        // Clearing ingame first stops Update from detecting another win or loss while the level is
        // being torn down.
        SetIngame(false);
        if (fullUnload)
            WaterManager.instance.UnloadWater();
        // Each spawned unit is unloaded and the set is then emptied, so the next level starts with
        // none.
        foreach (Unit U in spawnedUnits) {
            U.UnloadForPlay();
        }
        spawnedUnits.Clear();
        levelInPlay.UnloadForPlay(fullUnload);
         playerRing.gameObject.SetActive(false);
        mouseTarget.gameObject.SetActive(false);
        Pathing.instance.DisableDebugDisplay();
    }

    public void UnloadSpecial()
    {
        // Does nothing unless a loss or a preload left the water and the level loaded; the flag is
        // cleared either way, so repeated calls do nothing.
        if (toUnload)
        {
            WaterManager.instance.UnloadWater();
            levelInPlay.Unload();
        }
        toUnload = false;
    }
    //UNITS
    //####

    public static List<Unit> FilterEnemies(UnitFilter filter)
    {
        // Builds a new list on each call; the enemy set itself is not changed.
        List<Unit> finalList = new List<Unit>();
        foreach (Unit U in allEnemies)
        {
            if (filter(U))
                finalList.Add(U);
        }
        return finalList;
    }

    public static List<Unit> FilterEnemiesByDistance(Vector3 position, float dist)
    {
        // Uses full 3D distance with a strict bound, so an enemy exactly dist away is excluded.
        return FilterEnemies((U) => Vector3.Distance(U.transform.position, position) < dist);
    }

    private void LateUpdate() {
        // Order matters here: the camera, the ring and the mouse target are placed from positions
        // that collision spacing has just adjusted this frame.
        CollisionManager.instance.UpdateCollisions();
        playerCamera.UpdateCameraPosition();
        playerRing.UpdateRingPosition();
        mouseTarget.UpdatePosition();

        // Either transfer UI object may not exist, so both are null-checked before their per-frame
        // updates.
        if (PlayerTransferTarget.instance != null) {
            PlayerTransferTarget.instance.HighlightTarget();
        }

        if (PlayerTransferBar.instance != null) {
            PlayerTransferBar.instance.UpdateColor();
        }
    }

    public void DisableAllEnemies() {
        foreach (ActionUnit A in allEnemies) {
            A.disabled = true;
        }
    }

    public void SwitchToTransferMode() {
        // The freeze object is activated here because it deactivates itself once time is back to
        // normal.
        timeFreeze.gameObject.SetActive(true);
        timeFreeze.SlowDown();
        transferMode = true;
        PlayerTransferTarget.instance.ShowImage();
    }

    public void SwitchTimeBackToNormal() {
        timeFreeze.SpeedUp();
        transferMode = false;
        PlayerTransferTarget.instance.HideImage();
    }

    public void StartLevelTimer(float time, float goldTime, float silverTime, float bronzeTime)
    {
        CameraFollowPlayer.instance.ResetTargetDirection();
        // A non-positive time turns the timer object off, and the other methods read that inactive
        // object as an untimed level.
        if (time > 0)
        {
            levelTimer.gameObject.SetActive(true);
            levelTimer.Activate(time, goldTime, silverTime, bronzeTime);
        } else
        {
            levelTimer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Compares ground-plane positions. Within the given distance, the angle between A's facing and
    /// the direction to B, taken from Acos in radians, must be under sweep, so sweep is a
    /// half-angle. For example, a sweep of 0.5 accepts targets up to about 28.6 degrees on either
    /// side of the facing.
    /// </summary>
    private bool HasEnemyInFront(ActionUnit A, Unit B, float distance, float sweep)
    {
        if (Vector3.Distance(A.Get2DPosition(), B.Get2DPosition()) < distance)
        {
            return (Mathf.Acos(Vector3.Dot((B.Get2DPosition() - A.Get2DPosition()).normalized, A.actionFacing)) < sweep);
        }
        return false;
    }

    public bool UnitHasEnemyInFront(ActionUnit caster, float distance, float sweep)
    {
        // Player-team casters look for any enemy; every other caster tests only the player.
        if (caster.team == Unit.Team.Player)
        {
            foreach (Unit U in allEnemies)
            {
                if (HasEnemyInFront(caster, U, distance, sweep))
                {
                    return true;
                }

            }
            return false;
        }
        return (HasEnemyInFront(caster, Main.player, distance, sweep));
    }

    public void SetIngame(bool ingame)
    {
        Main.ingame = ingame;
        // The cursor is changed only with the third-person camera: hidden and locked while in
        // game, visible and free otherwise.
        if (thirdPersonCamera)
        {
            Cursor.visible = !ingame;
            Cursor.lockState = (ingame ? CursorLockMode.Locked : CursorLockMode.None);
        }
    }
}
