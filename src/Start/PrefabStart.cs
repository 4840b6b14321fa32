using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Creates the prefab assets the scripts name and registers them where Resources, PrefabLibrary and ObjectPool look
/// for them: pooled prefabs under PooledPrefabs (level blocks under PooledPrefabs/LevelPrefabs/Terrain, /Walls and
/// /Units), the editor's block sprites under LevelEditorSprites. Prefabs are kept inactive, so nothing in them wakes;
/// the pools activate their copies. Art is a blank placeholder.
/// </summary>
public class PrefabStart
{
    // Every trigger the units' animations use, given to each unit animator.
    private static readonly string[] animationTriggers =
    {
        "Attack", "Channel", "ChargedChannel", "ChargedComboChannel", "ChargedReady", "EndFlipEarly", "FinishJump",
        "FinishSlam", "Flip", "FlipChannel", "FlipSkip", "Grapple", "GrappleChannel", "Idle", "Jump", "Kick", "Leap",
        "LeapChannel", "Meditate", "Missile", "Potato", "Primary", "Ready", "ReverseSweep", "Roll",
        "SecondaryComboAttack", "SecondaryComboChannel", "SecondaryComboJump", "Shove", "Slam", "Stab", "Sweep",
        "Teleport", "Walk", "Windmill", "Emerge"
    };

    /// <summary>
    /// These are set at the start of Build and read by the builders below, so nothing may be built
    /// before them.
    /// </summary>
    private static Transform holder;
    private static HPBar hpBar;
    private static Material playerMaterial;
    private static Material[] aiMaterials;

    /// <summary>
    /// Builds and registers every prefab. Returns the AI tracker's bar prefab, which the scene's AITracker copies.
    /// </summary>
    public static GameObject Build()
    {
        // Every prefab is a child of this inactive object, so no prefab's components wake even
        // after the prefab is activated.
        GameObject holderObject = new GameObject("Prefabs");
        holderObject.SetActive(false);
        holder = holderObject.transform;

        playerMaterial = StartKit.Material("PlayerMaterial", new Color(0.3f, 0.9f, 0.3f));
        aiMaterials = new Material[]
        {
            StartKit.Material("AIMaterial0", new Color(0.9f, 0.9f, 0.9f)),
            StartKit.Material("AIMaterial1", new Color(0.9f, 0.9f, 0.4f)),
            StartKit.Material("AIMaterial2", new Color(0.9f, 0.6f, 0.3f)),
            StartKit.Material("AIMaterial3", new Color(0.9f, 0.3f, 0.3f)),
            StartKit.Material("AIMaterial4", new Color(0.6f, 0.2f, 0.6f))
        };
        // The materials and the health bar must exist before any unit is built, because BuildUnit
        // and BuildFruit read them.
        hpBar = BuildHPBar();

        BuildTerrain("Grass", new Color(0.35f, 0.7f, 0.25f), "Grass", "Ground");
        BuildTerrain("Dirt", new Color(0.55f, 0.4f, 0.25f), "Dirt", "Ground");
        BuildWallConnector();
        BuildWall();

        // The angle is used only by RadialAttackSplat. The other splats pass 0.
        BuildSplat<RadialAttackSplat>("AppleAttackSplat", 136);
        BuildSplat<RadialAttackSplat>("AppleKnockupSplat", 158.5f);
        BuildSplat<RadialAttackSplat>("RadialAttackSplat180", 180);
        BuildSplat<SimpleFilledAttackSplat>("CircularAttackSplat", 0);
        BuildSplat<SimpleFilledAttackSplat>("CircularAttackSplatDark", 0);
        BuildSplat<SimpleFilledAttackSplat>("RectangularAttackSplat", 0);
        BuildSplat<SimpleFilledAttackSplat>("RectangularAttackSplatDark", 0);
        BuildSplat<SimpleFilledAttackSplat>("RectangularAttackSplatFull", 0);
        BuildSplat<Splat>("ParrySplat", 0);

        // The carrot is kept so it can be handed to the strawberry below.
        Missile carrot = BuildMissile("CarrotMissile", new Color(1f, 0.5f, 0f));
        BuildMissile("AsparagusMissile", new Color(0.3f, 0.6f, 0.2f));
        BuildMissile("GrapplingHook", new Color(0.4f, 0.4f, 0.4f));
        BuildMissile("PearSecondaryMissile", new Color(0.8f, 0.8f, 0.3f));
        BuildEffect("TransferBlast");
        BuildEffect("PearSecondaryMissileImpact");

        // The arguments after the colour are max health, can parry, parry duration and can be
        // parried. The six texts follow in this order: primary, secondary, primary combo,
        // secondary combo, primary charged, secondary charged combo.
        BuildFruit<Apple>("Apple", new Color(0.85f, 0.1f, 0.1f), 5, true, 0.15f, true,
            "bonked you", "rolled over you", "slammed you", "skewered you", "uppercut you", "windmilled you");
        BuildFruit<Blueberry>("Blueberry", new Color(0.2f, 0.3f, 0.9f), 5, true, 0.1f, true,
            "smacked you", "meditated at you", "teleported into you", "potatoed you", "flipped over you", "kicked you");
        // Strawberry and peach are kept because their extra parts hang on the Body that BuildUnit
        // creates. Those parts can only be added after the fruit is built.
        Strawberry strawberry = BuildFruit<Strawberry>("Strawberry", new Color(0.9f, 0.2f, 0.4f), 4, true, 0.1f, false,
            "carroted you", "grappled you", "leapt on you", "jumped on you", "sniped you", "barraged you");
        Peach peach = BuildFruit<Peach>("Peach", new Color(1f, 0.7f, 0.5f), 5, true, 0.1f, true,
            "swatted you", "shoved you", "countered you", "threw asparagus at you", "speared you", "swept you");
        BuildFruit<Pear>("Pear", new Color(0.7f, 0.85f, 0.3f), 5, true, 0.1f, true,
            "attacked you", "fired at you", "ate your missile", "back flipped onto you", "swept you", "reverse swept you");
        BuildStrawberryParts(strawberry, carrot);
        BuildPeachParts(peach);

        BuildPotato();
        BuildBuffPotato();
        BuildWater();
        BuildLevelLabel();
        BuildLevelEditorBlock();
        // Built last and returned to GameStart, which passes it on to the UI.
        return BuildAITrackerBar();
    }

    // A prefab root under the inactive holder, itself inactive, registered under PooledPrefabs/folder.
    private static GameObject Prefab(string name, string folder)
    {
        GameObject obj = StartKit.Child(name, holder, Vector3.zero);
        obj.SetActive(false);
        // The folder must be empty or end in "/". For example, Grass is registered as
        // "PooledPrefabs/LevelPrefabs/Terrain/Grass".
        Resources.Register("PooledPrefabs/" + folder + name, obj);
        return obj;
    }

    // A level block also has a sprite for its button in the level editor.
    private static GameObject LevelPrefab(string name, string layer, Color color)
    {
        // The editor's button sprite is registered under the block's own name, such as
        // "LevelEditorSprites/Wall".
        Resources.Register("LevelEditorSprites/" + name, StartKit.Sprite(name + "Sprite", color));
        return Prefab(name, "LevelPrefabs/" + layer + "/");
    }

    // A terrain block: a 2x2 tile whose top is at y = 0, with a 64x64 texture that TerrainObject blends.
    private static void BuildTerrain(string name, Color color, string tilingGroup, string blendingGroup)
    {
        GameObject obj = LevelPrefab(name, "Terrain", color);
        obj.layer = LayerLibrary.terrainLayerInt;
        BoxCollider box = obj.AddComponent<BoxCollider>();
        // A centre of -0.5 with height 1 makes the box span y from -1 to 0, so the tile's top sits
        // at 0. Its 2 by 2 footprint matches one tile.
        box.center = new Vector3(0, -0.5f, 0);
        box.size = new Vector3(2, 1, 2);
        MeshRenderer mr = StartKit.Mesh(obj, StartKit.Material(name, color, 64));
        TerrainObject terrain = obj.AddComponent<TerrainObject>();
        StartKit.Set(terrain, "mr", mr);
        StartKit.Set(terrain, "tilingGroup", tilingGroup);
        StartKit.Set(terrain, "blendingGroup", blendingGroup);
        // An empty string, not null.
        StartKit.Set(terrain, "overridingGroup", "");
    }

    // Joins a wall to its neighbour in the direction it is turned to (forward at no turn).
    private static void BuildWallConnector()
    {
        GameObject obj = Prefab("WallConnector", "WallConnectors/");
        BoxCollider box = obj.AddComponent<BoxCollider>();
        // The box spans z from 0 to 2 and y from 0 to 2. It reaches one 2-unit tile forward from
        // the wall's centre.
        box.center = new Vector3(0, 1, 1);
        box.size = new Vector3(1, 2, 2);
        StartKit.Mesh(obj, StartKit.Material("WallConnector", new Color(0.45f, 0.45f, 0.5f)));
        obj.AddComponent<WallConnector>();
    }

    private static void BuildWall()
    {
        Color color = new Color(0.5f, 0.5f, 0.55f);
        GameObject obj = LevelPrefab("Wall", "Walls", color);
        obj.layer = LayerLibrary.wallLayerInt;
        BoxCollider box = obj.AddComponent<BoxCollider>();
        // The wall is a 2 by 2 by 2 block resting on y = 0.
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(2, 2, 2);
        StartKit.Mesh(obj, StartKit.Material("Wall", color));
        WallObject wall = obj.AddComponent<WallObject>();
        // This must match the name given to BuildWallConnector's prefab.
        StartKit.Set(wall, "connectorName", "WallConnector");
        StartKit.Set(wall, "tilingGroup", "Stone");
    }

    private static T BuildFruit<T>(string name, Color color, int maxHealth, bool canParry, float parryDuration, bool canBeParried,
        string primary, string secondary, string primaryCombo, string secondaryCombo, string primaryCharged, string secondaryChargedCombo) where T : ActionUnit
    {
        GameObject obj = LevelPrefab(name, "Units", color);
        // Every fruit moves at speed 3.
        T unit = BuildUnit<T>(obj, color, 3, maxHealth);
        StartKit.Set(unit, "aggroRadius", 10f);
        StartKit.Set(unit, "canParry", canParry);
        StartKit.Set(unit, "canBeParried", canBeParried);
        StartKit.Set(unit, "canBeRanged", true);
        StartKit.Set(unit, "parryDuration", parryDuration);

        // Collected after BuildUnit has made Body and Legs, so both meshes are included. Inactive
        // ones are included too.
        MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>(true);
        UnitMaterials materials = obj.AddComponent<UnitMaterials>();
        StartKit.Set(materials, "renderers", renderers);
        StartKit.Set(materials, "playerMaterial", playerMaterial);
        StartKit.Set(materials, "aiMaterials", aiMaterials);
        StartKit.Set(unit, "materials", materials);

        // This is read, not added, so the object must already carry an ActionText by this point.
        ActionText text = obj.GetComponent<ActionText>();
        StartKit.Set(text, "actionTextColor", Color.white);
        StartKit.Set(text, "primaryActionString", primary);
        StartKit.Set(text, "secondaryActionString", secondary);
        StartKit.Set(text, "primaryComboString", primaryCombo);
        StartKit.Set(text, "secondaryComboString", secondaryCombo);
        StartKit.Set(text, "primaryChargedActionString", primaryCharged);
        StartKit.Set(text, "secondaryChargedComboString", secondaryChargedCombo);
        // The kill name is "The " plus the prefab name, for example "The Apple".
        text.killNameInfo = new LoseScreen.TextInfo("The " + name, color);
        return unit;
    }

    /// <summary>
    /// A unit on the unit layer: its collider (radius 0.5 around its middle), health bar and animations; the body
    /// and legs turn on facing pivots inside a visual that squishes and jumps.
    /// </summary>
    private static T BuildUnit<T>(GameObject obj, Color color, float speed, int maxHealth) where T : Unit
    {
        obj.layer = LayerLibrary.unitLayerInt;
        T unit = obj.AddComponent<T>();
        // This is read, not added, so the unit type must already bring a SphereCollider. A centre
        // of 0.5 with radius 0.5 spans y from 0 to 1.
        SphereCollider collider = obj.GetComponent<SphereCollider>();
        collider.center = new Vector3(0, 0.5f, 0);
        collider.radius = 0.5f;
        // Every unit prefab starts on the enemy team.
        unit.team = Unit.Team.Enemy;
        unit.speed = speed;
        StartKit.Set(unit, "maxHealth", maxHealth);
        StartKit.Set(unit, "mass", 1f);
        StartKit.Set(unit, "hpBar", hpBar);

        // One material per unit type, named after the class, such as "Peach".
        Material material = StartKit.Material(typeof(T).Name, color);
        GameObject visual = StartKit.Child("Visual", obj.transform, Vector3.zero);
        GameObject body = StartKit.Child("Body", visual.transform, new Vector3(0, 0.5f, 0));
        StartKit.Mesh(body, material);
        GameObject legs = StartKit.Child("Legs", visual.transform, new Vector3(0, 0.1f, 0));
        StartKit.Mesh(legs, material);

        UnitAnimations animations = obj.AddComponent<UnitAnimations>();
        StartKit.Set(animations, "armsAnimator", UnitAnimator(body));
        StartKit.Set(animations, "legsAnimator", UnitAnimator(legs));
        unit.animations = animations;
        unit.transformAnimations = visual.AddComponent<TransformAnimations>();

        // Only ActionUnit types get facing pivots. Other units have none.
        if (unit is ActionUnit)
        {
            FacingPivotManager pivotManager = obj.AddComponent<FacingPivotManager>();
            StartKit.Set(pivotManager, "pivots", new FacingPivot[] { body.AddComponent<FacingPivot>() });
            StartKit.Set(pivotManager, "legPivot", legs.AddComponent<FacingPivot>());
            unit.pivotManager = pivotManager;
        }
        return unit;
    }

    private static Animator UnitAnimator(GameObject obj)
    {
        Animator animator = obj.AddComponent<Animator>();
        // Each Animator gets the full trigger list, so a trigger set by any unit exists on both
        // arms and legs.
        foreach (string trigger in animationTriggers)
        {
            animator.AddParameter(trigger, AnimatorControllerParameterType.Trigger);
        }
        return animator;
    }

    private static Transform Part(Component root, string name)
    {
        // Searches depth first and includes inactive objects. It returns the first match, or null.
        foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
        {
            if (t.name == name)
            {
                return t;
            }
        }
        return null;
    }

    // Where the strawberry's carrots and grappling hook leave from, and the string that follows the hook.
    private static void BuildStrawberryParts(Strawberry strawberry, Missile carrot)
    {
        Transform body = Part(strawberry, "Body");
        // Three carrot points: one at the centre front and two at 0.3 to either side, set back to
        // 0.4.
        StartKit.Set(strawberry, "carrotTransform", StartKit.Child("CarrotTransform", body, new Vector3(0, 0.1f, 0.5f)).transform);
        StartKit.Set(strawberry, "carrotTransform2", StartKit.Child("CarrotTransform2", body, new Vector3(0.3f, 0.1f, 0.4f)).transform);
        StartKit.Set(strawberry, "carrotTransform3", StartKit.Child("CarrotTransform3", body, new Vector3(-0.3f, 0.1f, 0.4f)).transform);
        Transform hook = StartKit.Child("GrapplingHookTransform", body, new Vector3(0, 0.1f, 0.5f)).transform;
        StartKit.Set(strawberry, "grapplingHookTransform", hook);

        GameObject stringObject = StartKit.Child("GrappleString", hook, Vector3.zero);
        // The string starts hidden.
        stringObject.SetActive(false);
        GameObject rope = StartKit.Child("Rope", stringObject.transform, Vector3.zero);
        StartKit.Mesh(rope, StartKit.Material("Rope", new Color(0.9f, 0.9f, 0.8f)));
        FacingTargetConstraint grappleString = stringObject.AddComponent<FacingTargetConstraint>();
        StartKit.Set(grappleString, "transforms", new Transform[] { rope.transform });
        // targets is public, so it is set directly.
        grappleString.targets = new Transform[] { hook };
        StartKit.Set(grappleString, "thicknessFactor", 0.1f);
        StartKit.Set(strawberry, "grappleString", grappleString);
        strawberry.carrotMissileFromPrefab = carrot;
    }

    private static void BuildPeachParts(Peach peach)
    {
        Transform body = Part(peach, "Body");
        Transform asparagus = StartKit.Child("AsparagusMissileTransform", body, new Vector3(0.4f, 0.1f, 0.3f)).transform;
        StartKit.Set(peach, "asparagusMissileTransform", asparagus);
        StartKit.Set(peach, "asparagusTipTransform", StartKit.Child("AsparagusTipTransform", asparagus, new Vector3(0, 0, 1)).transform);
    }

    // The potato Blueberry summons: a unit that is also a missile once hit, so its collider is a trigger.
    private static void BuildPotato()
    {
        Color color = new Color(0.75f, 0.6f, 0.35f);
        GameObject obj = Prefab("Potato", "Units/");
        // Speed 0 and 2 health.
        Potato potato = BuildUnit<Potato>(obj, color, 0, 2);
        // Set after BuildUnit has placed the collider. The trigger flag is the only change.
        potato.GetComponent<SphereCollider>().isTrigger = true;
        Missile missile = obj.GetComponent<Missile>();
        // Read from the object, as with the collider. It starts disabled.
        missile.enabled = false;
        StartKit.Set(missile, "C", obj.GetComponent<SphereCollider>());
        StartKit.Set(missile, "visualRoot", Part(potato, "Visual"));
    }

    private static void BuildBuffPotato()
    {
        GameObject obj = Prefab("BuffPotato", "");
        StartKit.Mesh(obj, StartKit.Material("BuffPotato", new Color(0.75f, 0.6f, 0.35f)));
        BuffPotato potato = obj.AddComponent<BuffPotato>();
        StartKit.Set(potato, "targetHeight", 2f);
        StartKit.Set(potato, "flightSpeed", 4f);
        StartKit.Set(potato, "orbitRate", 3f);
        StartKit.Set(potato, "orbitRadius", 1f);
        StartKit.Set(potato, "orbitHeight", 1.5f);
        StartKit.Set(potato, "orbitLerpSpeed", 8f);
    }

    // Ground splats: an indicator sprite over a base (shadow) sprite, both lying flat.
    private static void BuildSplat<T>(string name, float angle) where T : Splat
    {
        GameObject obj = Prefab(name, "Splats/");
        T splat = obj.AddComponent<T>();
        // A name ending in "Dark" picks the dark colour, for example "CircularAttackSplatDark".
        bool dark = name.EndsWith("Dark");
        Color color = dark ? new Color(0.3f, 0.1f, 0.1f) : new Color(1f, 0.3f, 0.2f);
        // The indicator sits at 0.02 and the base at 0.01, both above the terrain top at 0, so the
        // indicator is drawn over the base.
        GameObject indicator = StartKit.Child("Indicator", obj.transform, new Vector3(0, 0.02f, 0));
        indicator.transform.localRotation = Quaternion.Euler(90, 0, 0);
        GameObject shadow = StartKit.Child("Base", obj.transform, new Vector3(0, 0.01f, 0));
        shadow.transform.localRotation = Quaternion.Euler(90, 0, 0);
        StartKit.Set(splat, "sr", indicator.AddComponent<SpriteRenderer>());
        StartKit.Set(splat, "baseSr", shadow.AddComponent<SpriteRenderer>());
        // Phase sprites in order: channel, ready, execute. The base has two: its normal sprite and
        // its ready sprite.
        StartKit.Set(splat, "phaseSprites", new Sprite[]
        {
            StartKit.Sprite(name + "Channel", color),
            StartKit.Sprite(name + "Ready", new Color(1f, 0.8f, 0.2f)),
            StartKit.Sprite(name + "Execute", Color.white)
        });
        StartKit.Set(splat, "basePhaseSprites", new Sprite[]
        {
            StartKit.Sprite(name + "Base", new Color(0, 0, 0, 0.3f)),
            StartKit.Sprite(name + "BaseReady", new Color(0, 0, 0, 0.5f))
        });
        if (splat is RadialAttackSplat)
        {
            StartKit.Set(splat, "radialFillMaterial", StartKit.Material(name + "RadialFill", color));
            StartKit.Set(splat, "circularFillMaterial", StartKit.Material(name + "CircularFill", color));
            StartKit.Set(splat, "angle", angle);
        }
    }

    // A missile: a trigger sphere that meets units and walls, with its look in a visual root.
    private static Missile BuildMissile(string name, Color color)
    {
        GameObject obj = Prefab(name, "Missiles/");
        SphereCollider collider = obj.AddComponent<SphereCollider>();
        collider.radius = 0.3f;
        collider.isTrigger = true;
        GameObject visual = StartKit.Child("Visual", obj.transform, Vector3.zero);
        StartKit.Mesh(visual, StartKit.Material(name, color));
        Missile missile = obj.AddComponent<Missile>();
        StartKit.Set(missile, "lerpTime", 0.15f);
        StartKit.Set(missile, "visualRoot", visual.transform);
        StartKit.Set(missile, "C", collider);
        return missile;
    }

    // An effect that plays its animation once and recycles itself.
    private static void BuildEffect(string name)
    {
        GameObject obj = Prefab(name, "Effects/");
        obj.AddComponent<SpriteRenderer>().sprite = StartKit.Sprite(name, new Color(1f, 1f, 0.6f, 0.8f));
        AnimatedEffect effect = obj.AddComponent<AnimatedEffect>();
        // The Animator goes on the same object as the effect.
        StartKit.Set(effect, "anim", obj.AddComponent<Animator>());
        StartKit.Set(effect, "startingAnimation", name);
    }

    private static void BuildWater()
    {
        GameObject obj = Prefab("Water", "");
        StartKit.Mesh(obj, StartKit.Material("Water", new Color(0.2f, 0.4f, 0.9f, 0.8f)));
        obj.AddComponent<PooledObject>();
    }

    // A level's entry in a level menu: its name over a background coloured by its medal.
    private static void BuildLevelLabel()
    {
        GameObject obj = Prefab("LevelLabel", "UI/");
        Image bg = obj.AddComponent<Image>();
        Text nameText = StartKit.Text("Name", obj.transform, Vector3.zero, "");
        LevelMenuLabel label = obj.AddComponent<LevelMenuLabel>();
        StartKit.Set(label, "nameText", nameText);
        StartKit.Set(label, "bg", bg);
    }

    // A block's button in the level editor's lists.
    private static void BuildLevelEditorBlock()
    {
        GameObject obj = Prefab("LevelEditorBlock", "UI/");
        Image image = obj.AddComponent<Image>();
        StartKit.Set(obj.AddComponent<LevelEditorPrefabUI>(), "image", image);
    }

    // A unit's health bar: a row of segments (copies of the segment prefab) and a stun mallet.
    private static HPBar BuildHPBar()
    {
        // The segment is not made inactive itself. It stays dormant only because it sits under the
        // inactive holder.
        GameObject segment = StartKit.Child("HPBarSegment", holder, Vector3.zero);
        segment.AddComponent<Image>();
        GameObject obj = StartKit.Child("HPBar", holder, Vector3.zero);
        obj.SetActive(false);
        HPBar bar = obj.AddComponent<HPBar>();
        StartKit.Set(bar, "verticalOffset", 60f);
        StartKit.Set(bar, "horizontalOffset", 24f);
        StartKit.Set(bar, "componentObject", segment);
        bar.fullSprite = StartKit.Sprite("HealthFull", new Color(0.9f, 0.1f, 0.1f));
        StartKit.Set(bar, "emptySprite", StartKit.Sprite("HealthEmpty", new Color(0.3f, 0.3f, 0.3f)));
        StartKit.Set(bar, "malletSprite", StartKit.Sprite("Mallet", new Color(0.8f, 0.6f, 0.2f)));
        StartKit.Set(bar, "noMalletSprite", StartKit.Sprite("NoMallet", new Color(0.5f, 0.5f, 0.5f)));
        return bar;
    }

    // One strategy's score bar in the AI tracker; the tracker copies it without activating, so it is kept active
    // (inside the inactive holder, so it does not wake).
    private static GameObject BuildAITrackerBar()
    {
        GameObject obj = StartKit.Child("AITrackerBar", holder, Vector3.zero);
        // Adding a RectTransform replaces the object's plain Transform, so the bar can be laid out
        // in UI space.
        RectTransform rt = obj.AddComponent<RectTransform>();
        AITrackerBar bar = obj.AddComponent<AITrackerBar>();
        StartKit.Set(bar, "barImage", StartKit.Image("Bar", obj.transform, Vector3.zero, StartKit.Sprite("AITrackerBar", Color.white), Color.white));
        StartKit.Set(bar, "valueText", StartKit.Text("Value", obj.transform, new Vector3(0, 20, 0), ""));
        StartKit.Set(bar, "titleText", StartKit.Text("Title", obj.transform, new Vector3(0, -20, 0), ""));
        StartKit.Set(bar, "rt", rt);
        return obj;
    }
}
