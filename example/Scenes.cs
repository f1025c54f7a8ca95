/*
 * Menu and Level each empty the scene through LoadScene and then create every object with Make,
 * which places it at world coordinates under an optional parent. Add puts one component on a fresh
 * object, Hidden makes one that starts inactive, and Set writes private fields by reflection.
 * Components created here wake only when Engine.Run steps a frame, so each value set below is in
 * place before any Awake or Start.
 */
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the menu and a level in code, in place of the engine's scene files: the objects that the
/// scripts find by name or are handed, with their inspector values. Clips, prefabs and art are
/// blank named placeholders. Managers come first, so they wake first.
/// </summary>
public static class Scenes
{
    public static void Menu()
    {
        // LoadScene destroys every object and drops pending invokes, coroutines and destroys, so
        // calling Menu or Level again starts from an empty scene.
        SceneManager.LoadScene("menu");
        Make("GameManager").AddComponent<GameManager>();
        MainCamera().AddComponent<Animator>();
        Add<TextMeshProUGUI>("cash");
        Add<Animator>("shoppi");
        Add<Animator>("LevelsPanel");
        Add<Animation>("noFunds");
        // One label serves both the shop and the rewards script below, so a count written by
        // either shows in the same place.
        TextMeshProUGUI grenAmountShop = Add<TextMeshProUGUI>("GrenAmountShop");
        grenAmountShop.text = "1";

        MenuControl shop = Add<MenuControl>("Shop");
        shop.hammersPrize = 10;
        shop.axePrize = 30;
        shop.sammutinPrize = 40;
        shop.tomasPrize = 60;
        shop.swordPrize = 80;
        shop.grenPrize = 5;
        // Hidden objects are switched off before the first frame, so their scripts first wake when
        // something calls SetActive(true) on them.
        shop.hammerEqu = Hidden("HammerEqu");
        shop.axeEqu = Hidden("AxeEqu");
        shop.fireEqu = Hidden("FireEqu");
        shop.tomasEqu = Hidden("TomasEqu");
        shop.swordEqu = Hidden("SwordEqu");
        shop.confirm = Hidden("Confirm");
        shop.confirmGren = Hidden("ConfirmGren");
        shop.askText = Add<TextMeshProUGUI>("AskText");
        shop.grenAmount = Add<TextMeshProUGUI>("GrenAmount");
        shop.grenCost = Add<TextMeshProUGUI>("GrenCost");
        shop.grenPrizeTMP = Add<TextMeshProUGUI>("GrenPrize");
        shop.grenAmountShop = grenAmountShop;
        // Clips carry only a name; AudioSource.PlayOneShot logs that name, so it is what the trace
        // shows for each sound.
        shop.noFunds = new AudioClip { name = "noFunds" };
        shop.gotNewStuff = new AudioClip { name = "gotNewStuff" };
        shop.completeLevels = Add<TextMeshProUGUI>("CompleteLevels").gameObject;
        shop.completeLevels.AddComponent<Animation>();

        // The menu's buddy image starts hidden and is shared by the rewards script and the buddy
        // button; the level passes null instead.
        AppodealRewards rewards = Rewards(Hidden("BuddyImg"));
        rewards.showReward = Hidden("ShowReward");
        rewards.showReward.AddComponent<TextMeshProUGUI>();
        rewards.rewButton = Hidden("RewButton");
        rewards.grenAmountShop = grenAmountShop;
        rewards.grenButText = Add<Text>("GrenButText");
        rewards.gameObject.AddComponent<CheckingRew>().rewwi = rewards.rewButton;
    }

    /// <summary>
    /// The player stands at the origin aiming along z at the first zombie; the buddy starts to his
    /// right, with the second zombie in its range and a wall on its left that the path nodes lead
    /// round.
    /// </summary>
    public static void Level()
    {
        SceneManager.LoadScene("level");
        GameManager manager = Add<GameManager>("GameManager");
        manager.lvlController = Add<LEVELCNTRL>("LevelController");
        // LEVELCNTRL.WaypointReached completes the level once currentWP is at least 2: at 0 or 1
        // nothing happens, at 2 it records the day and shows LevelComplete.
        manager.lvlController.waypointCount = 2;
        manager.lvlController.levelCompletePanel = Hidden("LevelComplete");
        manager.gameOverPanel = Hidden("GameOver");
        CivilianMngr civilians = Add<CivilianMngr>("CivilianMngr");
        Add<Radar>("Radar");
        ObjectPoolController pool = Add<ObjectPoolController>("ObjectPool");
        // A single blood effect, so GiveGunBlood has an entry only for kind 0. These effect
        // objects stay active in the scene, and the pool instantiates copies of them.
        pool.gunBloods = new[] { Make("blood") };
        pool.groundShot = Make("groundShot");
        pool.bulletLineFriend = Make("bulletLine");
        Rewards(null);
        Add<Image>("bar");
        foreach (string side in new[] { "Down", "Up", "Left", "Right" })
        {
            Make("BloodyScreenPnl" + side);
        }
        MainCamera().AddComponent<cameraCNTRL>();

        Transform player = Add<PlayerControl>("Player").transform;
        // Play records the state for layer 1 at once, so
        // GetCurrentAnimatorStateInfo(1).fullPathHash equals StringToHash of this same path from
        // the first frame.
        player.gameObject.AddComponent<Animator>().Play("Upper Layer.empty", 1);
        // PlayerFire goes on this child, where PlayerControl.Died finds it through
        // GetComponentInChildren.
        PlayerManager health = Add<PlayerManager>("PlayerBody", 0, 0, 0, player);
        health.hurts = Clips("hurt");
        health.deaths = Clips("death");
        health.gameObject.AddComponent<AudioSource>();
        PlayerFire fire = health.gameObject.AddComponent<PlayerFire>();
        // Aim is 1.5 up, the height of each zombie body, so a line straight along z from it meets
        // Zombie's body (radius 0.5, centre at z 10.5) 10 units out.
        fire.aimTarget = Make("Aim", 0, 1.5f, 0, health.transform).transform;
        fire.muzzleFireShotgun = fire.aimTarget.gameObject.AddComponent<ParticleSystem>();
        fire.muzzleFireAK47 = fire.aimTarget.gameObject.AddComponent<ParticleSystem>();
        fire.shotgunShot = new AudioClip { name = "shotgun" };
        fire.ak47Shot = new AudioClip { name = "ak47" };
        fire.reloadShotgun = new AudioClip { name = "reloadShotgun" };
        fire.reload = new AudioClip { name = "reload" };

        GameObject buddy = Make("Buddy", 4, 0, 0);
        manager.buddy = buddy;
        civilians._targets = new List<GameObject> { buddy };
        buddy.AddComponent<CharacterController>();
        buddy.AddComponent<Animator>();
        buddy.AddComponent<AudioSource>();
        AICivilian civilian = buddy.AddComponent<AICivilian>();
        civilian.healthGO = Make("BuddyHealth", 4, 2, 0, buddy.transform);
        Add<Image>("BuddyHealthBar", 4, 2, 0, civilian.healthGO.transform);
        civilian.hits = Clips("buddyHit");
        civilian.hurts = Clips("buddyHurt");
        civilian.died = Clips("buddyDied");
        // Set needs AICivilian's exact private field names; the hammer shows at once, while the
        // tomahawk starts hidden.
        Set(civilian, "hammer", Make("Hammer", 4, 1, 0, buddy.transform));
        Set(civilian, "tomahawk", Hidden("Tomahawk", buddy.transform));
        AIProtector protector = buddy.AddComponent<AIProtector>();
        protector.waypoints = new[] { Make("WP1", 4, 0, 6).transform, Make("WP2", 4, 0, 12).transform };
        protector.waitMin = 1;
        protector.waitMax = 2;
        protector.eyes = Make("Eyes", 4, 1.6f, 0, buddy.transform).transform;
        // Mask 512, the bit for layer 9, which is the wall's layer.
        protector.lmask = 1 << 9;
        Set(protector, "_player", player);
        Set(protector, "hits", Clips("melee"));
        Set(protector, "bloods", new[] { Make("buddyBlood") });
        Astar_algorithm astar = buddy.AddComponent<Astar_algorithm>();
        // For a target at (-12, 0, 0) the direct line passes 1 from the wall's centre, inside its
        // radius 1.5. ExecuteAstar then returns Node1 followed by the target, about 10.4 + 6.7
        // units, which is less than 10.8 + 7.2 through Node2.
        astar.pathNodes = new[] { Make("Node1", -6, 0, 3).transform, Make("Node2", -6, 0, -4).transform, Make("Node3", 0, 0, -4).transform };
        astar.obstacleMask = 1 << 9;

        Zombie("Zombie", 0, 10.5f);
        Zombie("Zombie2", 8, -4);
        Grenade_explosion grenade = Add<Grenade_explosion>("Grenade", 2, 1.5f, 5);
        grenade.explosion = Make("explosion");
        grenade.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        grenade.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
        grenade.gameObject.layer = 17;
        GameObject wall = Make("Wall", -6, 1, 0);
        wall.layer = 9;
        wall.AddComponent<SphereCollider>().radius = 1.5f;
    }

    /// <summary>
    /// Tagged MainCamera and given a Camera, so Camera.main returns it while it is active.
    /// </summary>
    static GameObject MainCamera()
    {
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        return camera;
    }

    /// <summary>
    /// The ads' script and the buddy video's button: hidden until a video can play.
    /// </summary>
    static AppodealRewards Rewards(GameObject buddyImg)
    {
        AppodealRewards rewards = Add<AppodealRewards>("Rewards");
        Buddy_Rew button = Add<Buddy_Rew>("BuddyButton");
        button.buddyImg = rewards.buddyImg = buddyImg;
        button.gameObject.AddComponent<Image>();
        button.gameObject.AddComponent<Button>();
        Make("BuddyLabel", 0, 0, 0, button.transform);
        rewards.buddyRew = button.gameObject;
        return rewards;
    }

    /// <summary>
    /// Health on the root, and a body on the zombies' layer 14.
    /// </summary>
    static void Zombie(string name, float x, float z)
    {
        BPHealthZpmbie zombie = Add<BPHealthZpmbie>(name, x, 0, z);
        zombie.health = 15;
        // The body, not the root, holds the collider, so a ray hits the body on layer 14 while the
        // health sits on its parent.
        GameObject body = Make(name + "Body", x, 1.5f, z, zombie.transform);
        body.layer = 14;
        body.AddComponent<SphereCollider>();
    }

    /// <summary>
    /// The given coordinates are world positions, not offsets: Transform keeps the world position
    /// when the parent changes and converts on assignment. BuddyHealth at (4, 2, 0) under Buddy at
    /// (4, 0, 0) therefore ends up 2 above it.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    static T Add<T>(string name, float x = 0, float y = 0, float z = 0, Transform parent = null) where T : Component, new()
    {
        return Make(name, x, y, z, parent).AddComponent<T>();
    }

    static GameObject Hidden(string name, Transform parent = null)
    {
        GameObject go = Make(name, 0, 0, 0, parent);
        go.SetActive(false);
        return go;
    }

    static AudioClip[] Clips(string name)
    {
        return new[] { new AudioClip { name = name } };
    }

    /// <summary>
    /// Sets a private [SerializeField] value, as the engine's loader does.
    /// </summary>
    static void Set(object component, string field, object value)
    {
        // GetField looks only for a non-public instance field reachable from the component's own
        // type. A misspelt or public name, or a private field of a base class, gives null, and the
        // call then throws.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }
}
