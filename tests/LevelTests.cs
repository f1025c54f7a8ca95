/*
 * Plays the level scene through the buddy, weapon, grenade, player-damage and zombie-death
 * scripts, then checks health, waypoints, the log and which objects are active. Each test sets
 * PlayerPrefs and GameManager.isBuddy before it loads the scene, because the loaded scripts read
 * them. The shortcut properties look their component up again on each access, so they find the
 * objects of whichever scene was loaded last, even when one test reloads the level several times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : SceneTest
{
    static AIProtector Protector => Get<AIProtector>("Buddy");
    static BPHealthZpmbie Zombie => Get<BPHealthZpmbie>("Zombie");
    static PlayerFire Fire => Get<PlayerFire>("PlayerBody");
    static PlayerManager Player => Get<PlayerManager>("PlayerBody");

    static void Level()
    {
        // Running for zero time right after loading lets the scene start before the test acts.
        // Tests that must change the scene first, such as adding a civilian, call Scenes.Level
        // directly and run the engine afterwards.
        Scenes.Level();
        Engine.Run(0);
    }

    [Fact]
    public void CivilianBuddyIsHurtAndDies()
    {
        GameManager.isBuddy = true;
        // On level 11 the buddy is a civilian with 199 health rather than a fighter.
        PlayerPrefs.SetInt("curLevel", 11);
        Scenes.Level();
        GameObject second = new GameObject("Civilian2");
        second.AddComponent<AICivilian>().healthGO = new GameObject("Civilian2Health");
        // The extra civilian joins the manager's targets before the first frame, and after 0.6 s
        // it has been switched off.
        Get<CivilianMngr>("CivilianMngr")._targets.Add(second);
        Engine.Run(0.6f);
        Assert.False(second.activeSelf);
        AICivilian buddy = Get<AICivilian>("Buddy");
        Assert.Equal(199f, buddy.health);
        Assert.True(Find("Tomahawk").activeSelf);
        Assert.False(Find("Hammer").activeSelf);
        Assert.Contains(buddy.gameObject, Radar.Instance.trackedCivilians);

        buddy.Damage(99.5f);
        // 199 minus 99.5 leaves 99.5, which is half of 199, so the bar fills to 0.5.
        Assert.Equal(0.5f, Get<Image>("BuddyHealthBar").fillAmount);
        // The two hits total 199.5, at least the 199 the buddy had, so it dies: the targets list
        // empties, the protector is switched off, and the object is gone within 3.1 s.
        buddy.Damage(100);
        Assert.Empty(CivilianMngr.Instance._targets);
        Assert.False(Protector.enabled);
        Engine.Run(3.1f);
        Assert.Null(Find("Buddy"));
    }

    [Fact]
    public void CompanionWalksItsWaypointsAndCompletesTheDay()
    {
        GameManager.isBuddy = true;
        PlayerPrefs.SetInt("curLevel", 2);
        Level();
        LEVELCNTRL level = GameManager.Instance.lvlController;
        // Zombie2 is moved far away so it cannot pull the buddy into a fight.
        Move("Zombie2", 50, 0, 50);
        Protector.SetWaitTime(5, 5);
        Move("Buddy", 4, 0, 6);
        Engine.Run(0.2f);
        // Standing on the first waypoint starts a 5 s wait, so currentWP stays 1 even after the
        // buddy reaches the next point, until InterruptWait ends the wait.
        Assert.Equal(1, level.currentWP);
        Move("Buddy", 4, 0, 12);
        Engine.Run(1);
        Assert.Equal(1, level.currentWP);
        Protector.InterruptWait();
        Engine.Run(0.2f);
        Assert.Equal(2, level.currentWP);
        // Reaching the last waypoint records 3 completed days and shows LevelComplete.
        Assert.Equal(3, PlayerPrefs.GetInt("FirstMonthCompleted"));
        Assert.True(Find("LevelComplete").activeSelf);

        GameManager.isBuddy = true;
        Level();
        Protector.patrolOn = true;
        // With patrol on and no wait, passing both waypoints wraps the index to 0 and the target
        // back to WP1, and the day does not complete.
        Protector.SetWaitTime(0, 0);
        Move("Buddy", 4, 0, 6);
        Engine.Run(0.2f);
        Move("Buddy", 4, 0, 12);
        Engine.Run(0.2f);
        Assert.Equal(0, GameManager.Instance.lvlController.currentWP);
        Assert.Same(Find("WP1").transform, Protector.curWP);
        Assert.False(Find("LevelComplete").activeSelf);

        // A fight begun during a waypoint wait outlasts the wait and is seen through first.
        GameManager.isBuddy = true;
        Level();
        Protector.SetWaitTime(3, 3);
        Move("Zombie", 50, 0, 50);
        Move("Zombie2", 4, 0, 7.5f);
        // With only 4 health, Zombie2 can be killed within the 5 s run, so the log shows the fight
        // ending.
        Get<BPHealthZpmbie>("Zombie2").health = 4;
        Move("Buddy", 4, 0, 6);
        Engine.Run(5);
        Assert.True(Saw("Buddy: stick False"));
        Move("Buddy", 4, 0, 12);
        Engine.Run(0.2f);
        Assert.Equal(2, GameManager.Instance.lvlController.currentWP);
    }

    [Fact]
    public void FollowingCompanionStopsNearThePlayerAndPathsRoundTheWall()
    {
        GameManager.isBuddy = true;
        Scenes.Level();
        // With no waypoints, following the player is what moves the buddy.
        Protector.waypoints = new Transform[0];
        Protector.followPlayer = true;
        Move("Zombie2", 50, 0, 50);
        Engine.Run(0);
        Move("Buddy", 3, 0, 0);
        Engine.Run(0.2f);
        // At x = 3 the buddy does not walk; at x = 6 it walks.
        Assert.True(Saw("Buddy: walk False"));
        // Clearing the log makes the next Saw see only lines written after this point.
        log.GetStringBuilder().Clear();
        Move("Buddy", 6, 0, 0);
        Engine.Run(0.2f);
        Assert.True(Saw("Buddy: walk True"));
        Move("Buddy", -12, 0, 0);
        Engine.Run(0.6f);
        // From x = -12 the path goes through Node1 and then to the player, not straight across.
        Assert.Equal(new[] { Find("Node1").transform, Find("Player").transform }, Protector._waypoints);
    }

    [Fact]
    public void AstarFindsNoPathToAWalledInTarget()
    {
        Level();
        Assert.Null(Get<Astar_algorithm>("Buddy").ExecuteAstar(Find("Wall").transform));
    }

    [Fact]
    public void CompanionFightsTheNearestZombieUntilItDies()
    {
        GameManager.isBuddy = true;
        PlayerPrefs.SetInt("curLevel", 2);
        Scenes.Level();
        Protector.waypoints = new Transform[0];
        // Zombie2 starts with 2 health, so the fight ends a few seconds after it starts.
        Get<BPHealthZpmbie>("Zombie2").health = 2;
        Engine.Run(0);
        Move("Buddy", 8, 0, -2.5f);
        Engine.Run(3.3f);
        Assert.Same(Find("Zombie2").transform, Protector.enemy);
        // The buddy stops walking, and the very next log line shows it sticking to the enemy.
        Assert.Matches(@"Buddy: walk False\s+\S+ Buddy: stick True", log.ToString());
        // After 3.3 s Zombie2 has lost 1.4 health: 2 - 1.4 leaves 0.6. The next 1.5 s finish it
        // off, and the enemies list keeps only Zombie.
        Assert.Equal(2 - 1.4f, Get<BPHealthZpmbie>("Zombie2").health, 3);
        Engine.Run(1.5f);
        Assert.Null(Protector.enemy);
        Assert.Equal(new[] { Find("Zombie") }, GameManager.Instance.lvlController.enemiesList);
        Assert.True(Saw("Buddy: stick False"));
    }

    [Fact]
    public void ShotgunHitsBleedsReloadsAndSetsOffAGrenade()
    {
        Level();
        Move("Wall", 0, 1.5f, 30);
        Fire.StartFire();
        // The first shotgun blast lands at once and takes the zombie from 15 to 13.
        Assert.Equal(13f, Zombie.health);
        Engine.Run(8);
        Assert.True(Saw("blood(Clone): show") && Saw("groundShot(Clone): show"));
        Assert.True(Saw("PlayerBody: sound reloadShotgun"));
        // After 8 s of fire the shotgun's reserve is used up.
        Assert.Equal(0, Fire.shotgunTotAmmo);
        Find("Grenade").SetActive(true);
        Move("Grenade", 0, 1.5f, 5);
        Engine.Run(1);
        Assert.False(Find("Grenade").activeSelf);
        Assert.True(Saw("explosion(Clone): show"));
        // The clip and the 8 in reserve make 16 blasts: none while reloading or once both are out.
        Engine.Run(8);
        Assert.Equal(16, Count("PlayerBody: sound shotgun"));
    }

    [Fact]
    public void Ak47RoundsHitForOneAndAHalf()
    {
        Level();
        Fire.curWeapon = PlayerControl.Weapon.ak47;
        Fire.StartFire();
        Engine.Run(1);
        Fire.StopFire();
        int rounds = Count("PlayerBody: sound ak47");
        // One second of fire gives 6 or 7 rounds, depending on how the frames fall.
        Assert.InRange(rounds, 6, 7);
        // Each round takes 1.5 health: for example, 6 rounds leave 15 - 9 = 6.
        Assert.Equal(15 - 1.5f * rounds, Zombie.health, 3);
        // Held on, the rifle fires its clip, reloads the 50 in reserve once and falls silent.
        Fire.StartFire();
        Engine.Run(16);
        // The log is never cleared, so the 100 shots include the rounds from the first burst.
        Assert.Equal(100, Count("PlayerBody: sound ak47"));
        Assert.Equal(1, Count("PlayerBody: sound reload"));
    }

    [Fact]
    public void GrenadeHurtsZombiesInItsRadiusButNoWormHead()
    {
        Level();
        Grenade_explosion grenade = Get<Grenade_explosion>("Grenade");
        grenade.gameObject.SetActive(true);
        // With a 1 s fuse, the zombie is still at 15 health after 0.9 s and at 12 after 1.1 s.
        // Zombie2 is out of the blast radius and keeps its 15.
        grenade.time = 1;
        Move("Grenade", 0, 1.5f, 6.5f);
        grenade.DetonateGreande();
        Engine.Run(0.9f);
        Assert.Equal(15f, Zombie.health);
        Engine.Run(0.2f);
        Assert.Equal(12f, Zombie.health);
        Assert.Equal(15f, Get<BPHealthZpmbie>("Zombie2").health);
        Assert.True(Saw("explosion(Clone): show"));
        Assert.False(grenade.gameObject.activeSelf);
        Assert.True(Get<Rigidbody>("Grenade").isKinematic);

        // Tagged WormHead, the zombie's body is passed over by Explode, so its health stays at 12.
        Find("ZombieBody").tag = "WormHead";
        grenade.gameObject.SetActive(true);
        grenade.Explode();
        Assert.Equal(12f, Zombie.health);
    }

    [Fact]
    public void PlayerIsHurtUntilGameOver()
    {
        Level();
        // Two hits of 30 bring the player from 100 to 40, shown as a 0.4 fill. The second hit
        // comes straight after the first, so only one hurt sound and one takingDamage trigger
        // play. After 0.6 s a further hit sounds again.
        Player.InjectDamage(new Vector3(-1, 0, 1), 30);
        Player.InjectDamage(new Vector3(-1, 0, 1), 30);
        Assert.Equal(40f, Player.health);
        Assert.Equal(0.4f, Get<Image>("bar").fillAmount, 3);
        Assert.True(Find("BloodyScreenPnlUp").activeSelf && Find("BloodyScreenPnlLeft").activeSelf);
        Assert.Equal(1, Count("PlayerBody: sound hurt"));
        Assert.Equal(1, Count("Player: trigger takingDamage"));
        Engine.Run(0.6f);
        Player.InjectDamage(new Vector3(-1, 0, 1), 10);
        Assert.Equal(2, Count("PlayerBody: sound hurt"));

        // The hit of 30 takes the remaining 30 health to zero. This shows GameOver, plays the
        // death sound and switches off both player control and the camera script.
        Player.InjectDamage(new Vector3(-1, 0, 1), 30);
        Engine.Run(0);
        Assert.True(Find("GameOver").activeSelf);
        Assert.True(Saw("Main Camera: sound death"));
        Assert.False(Get<PlayerControl>("Player").enabled || Get<cameraCNTRL>("Main Camera").enabled);
    }

    [Fact]
    public void BloodOverlaysFollowTheAttackersQuadrant()
    {
        Level();
        // An attacker direction with both x and z set lights two panels. A direction along a
        // single axis lights none.
        var hits = new[] { (new Vector3(-1, 0, 1), "UpLeft"), (new Vector3(1, 0, 1), "UpRight"), (new Vector3(-1, 0, -1), "DownLeft"), (new Vector3(1, 0, -1), "DownRight"), (new Vector3(0, 0, 1), ""), (new Vector3(-1, 0, 0), "") };
        foreach ((Vector3 enemy, string shown) in hits)
        {
            Player.InjectDamage(enemy, 1);
            foreach (string side in new[] { "Up", "Down", "Left", "Right" })
            {
                // Each panel is switched off after it is checked, so the next hit starts from a
                // clear screen.
                Assert.Equal(shown.Contains(side), Find("BloodyScreenPnl" + side).activeSelf);
                Find("BloodyScreenPnl" + side).SetActive(false);
            }
        }
    }

    [Fact]
    public void ZombieAtZeroLeavesTheListOnceAndReportsItsKiller()
    {
        Level();
        var deaths = new List<(RelayEvents.CurrentEvent, Transform, int)>();
        Action<RelayEvents.CurrentEvent, Transform, int> handler = (e, t, killer) => deaths.Add((e, t, killer));
        RelayEvents.EnemyRemoved += handler;
        // The hit of 15 takes the zombie from 15 to 0 and reports killer 1. The buddy's hit that
        // follows raises no second event and does not remove anything else from the enemies list.
        Zombie.DecreaseHealth(15, Find("ZombieBody").transform, 1, Vector3.forward, 1);
        Zombie.DecreaseHealthBuddy(5, 0.17f, Vector3.forward, 2);
        RelayEvents.EnemyRemoved -= handler;
        Assert.Equal(new[] { (RelayEvents.CurrentEvent.EnemyDied, Find("Zombie").transform, 1) }, deaths);
        Assert.Equal(new[] { Find("Zombie2") }, GameManager.Instance.lvlController.enemiesList);
        Engine.Run(3.1f);
        Assert.Null(Find("Zombie"));
    }
}
