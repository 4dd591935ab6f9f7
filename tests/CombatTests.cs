/*
 * Exercises combat through the same GameTest host. Play registers builders for Essentials and for
 * every mission scene, boots, clicks into the campaign and steps until the chosen mission is
 * loaded and the player's ship has spawned. Facts then tap HUD controls by path, step or wait game
 * time, and deliver collision and trigger messages by hand. EventManager events named in Recorded
 * are hooked by reflection so they append to _events in the order they fire, and are unhooked in
 * Dispose. Prefabs sit under the inactive _assets root so only their spawned copies run, and later
 * facts build pools, effects, pickups and the PoolManager samples directly, without the menus.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime;
using com.obritra.sdk;
using DG.Tweening;
using I2.Loc;
using PathologicalGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel.Effects.Impl;
using WelbeVel.Pool.Impl;
using WelbeVel.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// Jobs of combat, played in a campaign mission started from the first scene: the
// Fire button, auto-aim, enemies firing back, the special weapon, looking around, the attack boost,
// one player ship per mission; then hits, death, crates, special powers by stock and by ad, pooled
// effects and the PoolManager sample scripts.
public class CombatTests : GameTest, IDisposable
{
    // The HUD's controls.
    const string Fire = "HUD/NewControls/Fire", Boost = "GameUIPanel/AirPenetrator";
    /// <summary>
    /// These paths must match the names Essentials gives, since GameObject.Find resolves them from
    /// the HUD's objects.
    /// </summary>
    const string Repair = "Power-Ups/Repair", Flamethrower = "Power-Ups/Flamethrower", Zoom = "HUD/NewControls/Zoom";

    /// <summary>
    /// Every recorded event appends a line here, so tests compare the exact sequence, and an event
    /// fired twice appears twice.
    /// </summary>
    readonly List<string> _events = new List<string>();
    readonly GameObject _assets;

    public CombatTests()
    {
        // Prefabs are assets, not scene objects: they sit under an inactive root that scene loads
        // keep, so only their copies wake.
        _assets = new GameObject("Assets");
        _assets.SetActive(false);
        Object.DontDestroyOnLoad(_assets);
        // The handlers attached here stay on the static events until Dispose detaches them.
        Listen(true);
    }

    public new void Dispose()
    {
        Listen(false);
        // Removes the cash-reward term the crate test adds, so the localization table does not
        // keep it for later tests.
        ScriptLocalization.Terms.Remove("Daily Spins/Cash Reward");
        base.Dispose();
    }

    void Listen(bool on)
    {
        // Each EventManager event named in Recorded is bound to this instance's private method of
        // the same name, so a handler's name and parameters must match its event or CreateDelegate
        // throws. The accessors are invoked with a null target because the events are static, and
        // the fresh delegate made on removal matches the added one because delegates with the same
        // target and method compare equal.
        foreach (EventInfo e in typeof(EventManager).GetEvents().Where(e => Recorded.Contains(e.Name)))
        {
            var handler = Delegate.CreateDelegate(e.EventHandlerType, this, GetType().GetMethod(e.Name, BindingFlags.Instance | BindingFlags.NonPublic));
            (on ? e.GetAddMethod() : e.GetRemoveMethod()).Invoke(null, new object[] { handler });
        }
    }

    /// <summary>
    /// Static, so it is initialised before the constructor calls Listen.
    /// </summary>
    static readonly string[] Recorded = { "OnGunsFired", "OnPlayerKilled", "OnEnemyKilled", "OnDropPickup", "OnPickup", "OnSpecialUsed" };
    void OnGunsFired(float intensity) => _events.Add("GunsFired " + intensity);
    void OnPlayerKilled() => _events.Add("PlayerKilled");
    void OnEnemyKilled(Transform enemy) => _events.Add("EnemyKilled " + enemy.name);
    /// <summary>
    /// The position is written in Vector3's ToString form, which the death test builds the same way
    /// to compare.
    /// </summary>
    void OnDropPickup(Vector3 position) => _events.Add("DropPickup " + position);
    void OnPickup(PickupType type, float amount) => _events.Add("Pickup " + type + " " + amount);
    void OnSpecialUsed(SpecialType type, int amount) => _events.Add("SpecialUsed " + type + " " + amount);

    // 1. Fire.
    [Fact]
    public void FireButtonFiresEachLoadedGunWhereTheCameraLooksAndTheShellDamagesWhatItHits()
    {
        Health target = null, far = null;
        // Target sits at Strike, where the first shell is 20 frames after firing, and Far is 300
        // ahead, beyond it.
        Play(() => (target, far) = (Target("Target", Strike), Target("Far", new Vector3(0, 0, 300))));
        var shake = Object.FindObjectOfType<CameraShake>().transform;
        Tap(Fire);
        Step();
        // Because the second tap falls within the reload, only one shell and one GunsFired event
        // exist.
        Tap(Fire); // still reloading
        Step(3);
        // After three more steps the shake has moved the camera, by no more than its Intensity.
        Assert.InRange(shake.localPosition.magnitude, 0.01f, shake.GetComponent<CameraShake>().Intensity);
        // 1 + 3 + 17 = 21 steps after the tap: the frame of firing plus 20, so the shell is at
        // Strike.
        Step(17);
        var shell = Shells().Single();
        AssertNear(Strike, shell.transform.position);
        // The shell's 10 damage takes Target from 100 to 90, leaves Far untouched and records the
        // ship as the last attacker.
        shell.SendMessage("OnCollisionEnter", new Collision(target.gameObject, new ContactPoint(Strike)));
        Assert.Equal((90f, 100f), (target.CurrentHealth, far.CurrentHealth));
        Assert.Same(Ship().transform, target.lastAttacker);
        Assert.Equal(new[] { "GunsFired 1" }, _events);
        // The hit effect spawns at the shell, its hit clip plays, and the shell is despawned.
        Assert.Equal(shell.transform.position, GameObject.Find("ShellHit(Clone)").transform.position);
        Assert.Same(shell.HitClip, AudioSource.Played.Single());
        Assert.False(shell.gameObject.activeSelf);
        // 0.6 s later the shake has brought the camera back to rest.
        Wait(0.6f);
        AssertNear(Vector3.zero, shake.localPosition);
    }

    // 2. Auto-aim.
    [Fact]
    public void AutoAimFromTheSettingsAimsTheFireButtonAtTheNearestLiveEnemyInFront()
    {
        // The settings clicks run in the first scene before the menu clicks, switching auto-aim on
        // and saving AutoAim as 1.
        Play(() =>
        {
            Target("Behind", new Vector3(0, 0, -20));
            // MaxHealth 0 makes Wreck a dead target, though at about 21 away it is the nearest.
            Target("Wreck", new Vector3(5, 0, 20)).MaxHealth = 0;
            // Behind is not in front, and Left, about 78 away, is nearer than Right, about 224, so
            // the shot flies toward Left.
            Target("Left", new Vector3(-50, 0, 60));
            Target("Right", new Vector3(100, 0, 200));
        }, 5, "MainMenu/SettingsBTN", "Settings/AutoAimBTN", "Settings/BackBTN");
        Tap(Fire);
        Step();
        // Only directions are compared, so the check holds whatever the shell's speed.
        AssertNear(new Vector3(-50, 0, 60).normalized, Shells().Single().GetComponent<MoveInDirection>().Direction.normalized);
        Assert.Equal(1, PlayerPrefs.GetInt("AutoAim"));
    }

    // 3. Enemies fire back; the death is reported once and a repair from the HUD undoes it.
    [Fact]
    public void EnemiesFireAtTheSpawnedPlayerWhenLoadedUntilItDiesAndTheRepairButtonRestoresIt()
    {
        // Two repairs in stock, so the Repair button uses one without an ad.
        PlayerPrefs.SetInt("Special_Repair", 2);
        var shown = new List<string>();
        Play(() =>
        {
            // The Panzer's shell hits for 60, and its gun reloads every 2 s, as EnemyTank sets.
            EnemyTank<EnemyTankAI>("Panzer", new Vector3(0, 0, 100), Asset<Projectile>("Shell")).damage = 60;
            // PowerUpsEvent and the notification record what the HUD reports when a power is
            // clicked and used.
            var powerUps = Build<PowerUpsEvent>(Make("PowerUps"), e => (e.OnClick, e.OnUse) = (new PowerUpsEvent.SpecialUnityEvent(), new PowerUpsEvent.SpecialUnityEvent()));
            powerUps.OnClick.AddListener(t => shown.Add("clicked " + t));
            powerUps.OnUse.AddListener(t => shown.Add("used " + t));
            Build<SpecialPowerNotification>(Make("Notification"), n => n.NotificationText = n.gameObject.AddComponent<Text>());
        });
        var health = Ship().GetComponent<PlayerHealth>();
        var fire = Ship().transform.Find("DeathFX/Fire").gameObject;
        var hull = new Collision(Ship().transform.Find("Hull").gameObject, new ContactPoint(Vector3.zero));
        // Each pass delivers the pending enemy shell to the hull and waits past the 2 s reload:
        // health goes 100 - 60 = 40, then 40 - 60 held at 0, and stays 0 on the third hit.
        for (int shot = 0; shot < 3; shot++)
        {
            Shells().Single().SendMessage("OnCollisionEnter", hull);
            Assert.Equal(Math.Max(40f - 60 * shot, 0f), health.CurrentHealth);
            Wait(2.1f);
        }
        // One PlayerKilled only, though the dead ship is hit again.
        Assert.Equal(new[] { "PlayerKilled" }, _events);
        Assert.True(fire.activeSelf);
        Tap(Repair);
        // Repair restores 100 and puts out the death fire; the label and the notification both
        // show the 1 left of the 2.
        Assert.Equal((100f, false), (health.CurrentHealth, fire.activeSelf));
        Assert.Equal(new[] { "clicked Repair", "used Repair" }, shown);
        Assert.Equal(("1", "1"), (Label(Repair), GameObject.Find("Notification").GetComponent<Text>().text));
    }

    // 3, in endless mode: a wave's enemy comes after the player was registered.
    [Fact]
    public void AnEndlessWavesEnemyFiresAtThePlayerSpawnedBeforeIt()
    {
        // The endless scene holds the spawner, one spawn point 200 ahead and an EndlessManager
        // whose enemy prefab is kept under the inactive root.
        SceneContent["Essentials"] = Essentials;
        SceneContent["Endless"] = () =>
        {
            Make("PlayerSpawner").AddComponent<PlayerSpawner>();
            var spawns = Make("Spawns");
            Make("Spawn", spawns.transform, new Vector3(0, 0, 200));
            // Under the inactive root the prefab does not act by itself; only the wave's copies
            // fire.
            var raider = EnemyTank<EndlessAI>("Raider", Vector3.zero, Asset<Projectile>("Shell"), _assets.transform).gameObject;
            Build<EndlessManager>(Make("EndlessManager"), m =>
                (m.Enemies, m.StartWeight, m.SpawnsParent, m.EnemyPrefab) = (new[] { new EndlessManager.EndlessEnemy() }, 1, spawns.transform, raider));
        };
        Boot();
        Tap("MainMenu/PlayBTN");
        Step();
        Tap("GameModes/EndlessBTN");
        // Six seconds are enough for the wave's enemy to spawn and fire once; with no damage set
        // on the tank, its shell takes 100 to 90.
        Wait(6);
        Shells().Single().SendMessage("OnCollisionEnter", new Collision(GameObject.Find("TankPlayer(Clone)/Hull"), new ContactPoint(Vector3.zero)));
        Assert.Equal(90f, Object.FindObjectOfType<PlayerHealth>().CurrentHealth);
    }

    // 4. The special weapon.
    [Fact]
    public void SpecialButtonFiresTheShipsTorpedoFanFromItsStockThenOffersTheAd()
    {
        PlayerPrefs.SetInt("Special_Flamethrower", 1);
        Play();
        Tap(Flamethrower);
        // 30 steps let the fan spread; in the order found under the pool, the shells lie right,
        // centre and left by the sign of x.
        Step(30);
        var shells = Shells();
        Assert.Equal(new[] { 1, 0, -1 }, shells.Select(s => Math.Sign(s.transform.position.x)));
        // Each shell of the fan deals 100, hurts by radius and flies on the SpecialPower layer.
        Assert.All(shells, s => Assert.Equal((100f, true, LayerMask.NameToLayer("SpecialPower")), (s.damage, s.UseDamageRadius, s.gameObject.layer)));
        Assert.Equal((0, "0"), (Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower], Label(Flamethrower)));
        Assert.Equal(new[] { "SpecialUsed Flamethrower 1" }, _events);
        // With the stock at 0 the second tap offers the ad instead, which stops time.
        Tap(Flamethrower);
        Assert.Equal(0f, Time.timeScale);
    }

    // 5. Look around.
    [Fact]
    public void DraggingTheTouchPanelTurnsTheRigByItsLookSpeedWithinItsYawLimitsAndTheGunsFireThatWay()
    {
        Play();
        var rig = Object.FindObjectOfType<GameCamera>();
        var panel = Object.FindObjectOfType<CameraTouchPanel>();
        panel.OnDrag(new PointerEventData { delta = new Vector2(60, 0) });
        Wait(1);
        Assert.Equal(4f, rig.transform.eulerAngles.y, 3); // the panel turns 2 degrees, at speed 2
        // At speed 2 the 60 px drag gave 4 degrees, so this tenfold drag would add 40 more, 44 in
        // all; the rig stops at MaxYawAngle 30.
        panel.OnDrag(new PointerEventData { delta = new Vector2(600, 0) });
        Wait(1);
        Assert.Equal(30f, rig.transform.eulerAngles.y, 3);
        Tap(Fire);
        Step();
        // The shell's horizontal direction is 30 degrees off forward, within 1, so the guns follow
        // the rig's yaw.
        Vector3 flight = Shells().Single().GetComponent<MoveInDirection>().Direction;
        Assert.Equal(30f, Vector3.Angle(Vector3.forward, new Vector3(flight.x, 0, flight.z)), 1);
        // At 20 frames a second the drag's momentum still dies away and the rig comes to rest.
        EngineHost.Step(0.05f);
        panel.OnDrag(new PointerEventData { delta = new Vector2(-60, 0) });
        // Every one of the 20 yaws equals the first, so the rig is already at rest on the first
        // frame after the drag.
        float[] yaws = Enumerable.Range(0, 20).Select(_ => { EngineHost.Step(0.05f); return rig.transform.eulerAngles.y; }).ToArray();
        Assert.All(yaws, y => Assert.Equal(yaws[0], y));
    }

    // 6. Attack boost by ad.
    [Fact]
    public void AttackBoostAdRaisesTheSpawnedPlayersDamageByHalfForTheLevel()
    {
        Play();
        Assert.True(GameObject.Find(Boost).activeSelf);
        // Tapping the offer stops time for the ad, and two steps deliver the plugin's answer.
        Tap(Boost);
        Assert.Equal(0f, Time.timeScale);
        Step(2);
        // The ship's damage rises by half, 10 * 1.5 = 15; the offer is removed, the game resumes
        // and the dialog confirms.
        Assert.Equal(15f, Ship().damage);
        Assert.Null(GameObject.Find(Boost));
        Assert.Equal((1f, false, "攻击力+50%激活成功，本关有效"), (Time.timeScale, PlayerPrefsManager.isPause, DialogMgr.Instance.text.text));
    }

    // 7. One player ship per mission.
    [Fact]
    public void RestartAndNextLeaveOnePlayerShipInTheCampaign()
    {
        // The victory scene holds only next and restart buttons wired to EventManager, found by
        // name while that scene is loaded.
        SceneContent["VictoryAnimation"] = () =>
        {
            Make("NextBTN").AddComponent<UIButton>().onClick.AddListener(EventManager.LoadNextMission);
            Make("RestartBTN").AddComponent<UIButton>().onClick.AddListener(EventManager.RestartMission);
        };
        Play();
        // Restart keeps mission 5, then next twice moves to 6 and 7; after each there is exactly
        // one Player, ending in Mission7 within CampaignBaltics.
        foreach (string button in new[] { "RestartBTN", "NextBTN", "NextBTN" })
        {
            Tap(button);
            Wait(1);
            Assert.Single(Object.FindObjectsOfType<Player>());
        }
        Assert.True(SceneManager.GetSceneByName("Mission7").isLoaded && SceneManager.GetSceneByName("CampaignBaltics").isLoaded);
    }

    // 8. Zoom: the view of the spawned ship through the levels and back.
    [Fact]
    public void ZoomButtonStepsTheSpawnedShipsViewThroughItsLevelsAndBack()
    {
        Play();
        var cam = Object.FindObjectOfType<GameCamera>();
        // Each tap moves to the next level: the two levels Essentials gave, then back to the
        // ship's base view of 60 FOV, zoom distance 0, height 5 and yaw floor -30.
        foreach (var level in new[] { (40f, 10f, 4f, -20f), (20f, 20f, 3f, -10f), (60f, 0f, 5f, -30f) })
        {
            Tap(Zoom);
            Wait(0.4f);
            Assert.Equal(level, (cam.FieldOfView, cam.ZoomDistance, cam.height, cam.MinYawAngle));
        }
        // FOVValue ends with 60 first, before the two levels Essentials set, and the ship's
        // Targetting uses Hybrid zoom.
        Assert.Equal(new[] { 60f, 40f, 20f }, Object.FindObjectOfType<CameraZoom>().FOVValue);
        Assert.Equal(CameraZoom.ZoomType.Hybrid, Ship().GetComponent<Targetting>().zoomType);
    }

    [Fact]
    public void EnemyPathShellAndTrajectoryShellArcOntoThePlayer()
    {
        Play(() =>
        {
            // Twice the authored range away: the path is twice as high and long. A path of four
            // waypoints at its authored range.
            Mortar("Mortar", new Vector3(0, 0, 200), new Vector3(50, 20, 0));
            Mortar("Mortar4", new Vector3(-100, 0, 0), new Vector3(30, 20, 0), new Vector3(70, 20, 0));
            EnemyTank<EnemyTankAI>("Howitzer", new Vector3(100, 0, 0), Asset<TrajectoryShell>("ArcShell"));
        });
        var pool = PoolManager.Pools["Projectiles"];
        // The path shells are found by their clone names; the arc shell is the only
        // TrajectoryShell under the pool.
        var (pathShell, path4, arc) = (Spawned("MortarShell"), Spawned("Mortar4Shell"), pool.GetComponentInChildren<TrajectoryShell>().transform);
        // 0.2 s in, the arc shell is above 5, climbing.
        Wait(0.2f);
        Assert.True(arc.position.y > 5f);
        // 0.4 s in it is over the player's x and z and already despawned.
        Wait(0.2f);
        AssertNear(new Vector3(0, arc.position.y, 0), arc.position);
        Assert.False(pool.IsSpawned(arc));
        // 1 s in, the doubled path shell is near its doubled apex of 40, between 30 and 41, while
        // Mortar4's shell, at authored range and 1 s, has landed at the origin.
        Wait(0.6f);
        Assert.InRange(pathShell.position.y, 30f, 41f);
        AssertNear(Vector3.zero, path4.position);
        // By 2.1 s the doubled path shell has landed on the player too.
        Wait(1.1f);
        AssertNear(Vector3.zero, pathShell.position);
    }

    // An enemy mortar firing a path shell whose path runs from the muzzle over the apex waypoints
    // to 100 ahead, flown in 1 s.
    void Mortar(string name, Vector3 position, params Vector3[] apex)
    {
        // The path runs from the muzzle's local zero through the apex points to 100 ahead;
        // baseDistance and baseDuration are the range and time that path is authored for.
        var shell = Asset<PathShell>(name + "Shell");
        shell.Path = shell.gameObject.AddComponent<DOTweenPath>();
        shell.Path.wps = apex.Prepend(Vector3.zero).Append(new Vector3(100, 0, 0)).ToList();
        (shell.baseDistance, shell.baseDuration) = (100, 1);
        EnemyTank<EnemyTankAI>(name, position, shell);
    }

    /// <summary>
    /// Transform.Find with a plain name searches only direct children, so the clone must sit
    /// directly under the pool.
    /// </summary>
    static Transform Spawned(string name) => PoolManager.Pools["Projectiles"].transform.Find(name + "(Clone)");

    [Fact]
    public void EnemyDeathPlaysItsFireTellsTheTreesAndDropsACrateWhereItDiedByChance()
    {
        Boot();
        // A tree of its own registered with the BehaviorManager, so the test can read which events
        // reached it.
        var tree = Make("EnemyTree").AddComponent<TreeBehavior>();
        Make("BehaviorManager").AddComponent<BehaviorManager>().BehaviorTrees.Add(new BehaviorManager.BehaviorTree { behavior = tree });
        Crates();
        var enemy = Enemy(new Vector3(30, 0, 40), out ParticleSystem fire);
        Chance(true);
        // 150 damage kills the enemy, and 10 more on the dead enemy adds no second kill or drop.
        enemy.TakeDamage(150);
        enemy.TakeDamage(10);
        Assert.Equal(new[] { "EnemyKilled Enemy", "DropPickup " + new Vector3(30, 0, 40) }, _events);
        // The death fire is active and playing, and NotifyEntityDeath's OnEnemyDeath reached the
        // tree.
        Assert.True(fire.gameObject.activeSelf && fire.IsAlive(false));
        Assert.Equal(new[] { "OnEnemyDeath" }, tree.ReceivedEvents);
        var crate = GameObject.Find("Crate(Clone)").transform;
        // The crate drops exactly where the enemy died, at the scene's root.
        Assert.Equal((new Vector3(30, 0, 40), null), (crate.position, crate.parent));
        Chance(false);
        // A missed chance drops no crate, so the earlier one stays the only one.
        Enemy(Vector3.zero, out _).TakeDamage(100);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Crate(Clone)");
        int completed = 0;
        // DoDeath calls its callback once.
        enemy.gameObject.AddComponent<Death>().DoDeath(() => completed++);
        Assert.Equal(1, completed);
    }

    // The first scene's crates, dropped where an enemy died, are taken by the ship that reaches them.
    [Fact]
    public void TheShipReachingDroppedCratesTakesTheirCashAndRepair()
    {
        Health[] enemies = null;
        Play(() =>
        {
            Crates();
            enemies = new[] { Target("Enemy1", new Vector3(30, 0, 40)), Target("Enemy2", new Vector3(-30, 0, 40)) };
            Array.ForEach(enemies, e => e.gameObject.AddComponent<EnemyTankAI>());
        });
        var hull = Ship().transform.Find("Hull").GetComponent<Collider>();
        // Zip pairs each enemy with its odds: 20 draws cash and 1 draws repair, as Chance
        // explains.
        foreach ((Health enemy, int odds) in enemies.Zip(new[] { 20, 1 })) // cash, then repair
        {
            Chance(true, odds);
            // 1e6 damage kills whatever health the target has.
            enemy.TakeDamage(1e6f);
            Ship().transform.position = enemy.transform.position;
            // The physics engine's part: the hull enters the triggers it reaches.
            foreach (Collider trigger in Physics.OverlapSphere(hull.transform.position, 1, ~0).Where(c => c.isTrigger))
            {
                trigger.SendMessage("OnTriggerEnter", hull);
            }
            // 0.4 s lets the crate fly to the ship and be taken before the next enemy dies.
            Wait(0.4f);
        }
        // The two crates give 200 cash and one repair, and none is left in the scene.
        Assert.Equal((200f, 1), (GameStats.Instance.TotalPickedUpCash, Account.Instance.SpecialPowerAmounts[SpecialType.Repair]));
        Assert.Null(GameObject.Find("Crate(Clone)"));
    }

    [Fact]
    public void DrivingIntoCratesStocksAPowerOrReportsCashShowsTheMessageAndTheCrateFliesToTheShip()
    {
        Text message = null;
        Pickup crate = null, cash = null;
        Play(() => (message, crate, cash) = (PickupText(), Crate(PickupType.Torpedo), Crate(PickupType.Cash)));
        var hull = Ship().transform.Find("Hull").GetComponent<Collider>();
        // The message's rest height, against which its rise and return are checked.
        float restY = message.transform.localPosition.y;
        crate.gameObject.SendMessage("OnTriggerEnter", hull);
        // Entering twice stocks one torpedo and fires one Pickup event.
        crate.gameObject.SendMessage("OnTriggerEnter", hull);
        Assert.Equal(1, Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo]);
        Assert.Equal(new[] { "Pickup Torpedo 1" }, _events);
        Assert.Equal(("+1 喷火器", true), (message.text, message.gameObject.activeSelf));
        Wait(0.2f);
        // The crate's box flies from x = 10 toward the ship at the origin, so it is between 1 and
        // 9 after 0.2 s, while the message rises.
        Assert.InRange(crate.transform.GetChild(0).position.x, 1f, 9f);
        Assert.True(message.transform.localPosition.y > restY);
        Wait(0.2f);
        // After 0.4 s the crate is destroyed: == null uses Unity's destroyed-object comparison,
        // while its PickupSound field stays readable on the C# object.
        Assert.True(crate == null);
        Assert.Same(crate.PickupSound, AudioSource.Played.Single());
        // 3 s later the message is hidden and back at its rest height.
        Wait(3f);
        Assert.Equal((false, restY), (message.gameObject.activeSelf, message.transform.localPosition.y));
        // The cash message is built from this localization term, giving "+200 Cash".
        ScriptLocalization.Terms["Daily Spins/Cash Reward"] = "Cash";
        var stats = GameStats.Instance;
        cash.gameObject.SendMessage("OnTriggerEnter", hull); // reported, not stocked
        // The cash crate adds 200 to GameStats' picked-up cash, and the stocks still sum to the
        // one torpedo.
        Assert.Equal((200f, "+200 Cash", 1), (stats.TotalPickedUpCash, message.text, Account.Instance.SpecialPowerAmounts.Values.Sum()));
    }

    [Fact]
    public void EmptyRepairAndFlamethrowerAreHadByARewardedAdAndTheGameResumes()
    {
        Play();
        // With empty stocks both ad icons show.
        Assert.True(GameObject.Find("Power-Ups/RepairAd").activeSelf && GameObject.Find("Power-Ups/TorpedoAd").activeSelf);
        Tap(Repair);
        // Tapping an empty power stops time and sets the pause flag while the ad runs; two steps
        // deliver the plugin's answer.
        Assert.Equal((0f, true), (Time.timeScale, PlayerPrefsManager.isPause));
        Step(2);
        // One repair is stocked and saved to Special_Repair, the game resumes and the dialog
        // confirms.
        Assert.Equal((1, 1), (Account.Instance.SpecialPowerAmounts[SpecialType.Repair], PlayerPrefs.GetInt("Special_Repair")));
        Assert.Equal((1f, false, "获得修理道具*1"), (Time.timeScale, PlayerPrefsManager.isPause, DialogMgr.Instance.text.text));
        Tap(Flamethrower);
        Step(2);
        Assert.Equal((1, 1), (Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower], PlayerPrefs.GetInt("Special_Flamethrower")));
        Assert.Equal("获得喷火器弹药*1", DialogMgr.Instance.text.text);
        // Once stocked, neither ad icon is found.
        Assert.Null(GameObject.Find("Power-Ups/RepairAd") ?? GameObject.Find("Power-Ups/TorpedoAd"));
        Tap(Repair); // now used from the stock
        Assert.Equal(0, Account.Instance.SpecialPowerAmounts[SpecialType.Repair]);
        // Only the use from stock emits SpecialUsed; the ad grants emit none.
        Assert.Equal(new[] { "SpecialUsed Repair 1" }, _events);
    }

    [Fact]
    public void BuyingAPowerTakesItsPriceAddsItAndSavesAndIsRefusedWhenTheBalanceIsShort()
    {
        Account.Instance.SoftCurrency = 700;
        var buy = Purchase(SpecialType.Repair, CurrencyType.SoftCurrency, 300);
        Assert.Equal("300", buy.PriceText.text);
        EngineHost.Click(buy.gameObject);
        EngineHost.Click(buy.gameObject);
        // 700 - 300 = 400, 400 - 300 = 100, and the third click is refused because 100 is below
        // 300.
        EngineHost.Click(buy.gameObject); // 100 left
        Assert.Equal(100, Account.Instance.SoftCurrency);
        Assert.Equal((2, 2), (Account.Instance.SpecialPowerAmounts[SpecialType.Repair], PlayerPrefs.GetInt("Special_Repair")));
        // Progress lists the getGameProgress arguments in call order, one for each of the three
        // clicks, the refused one included.
        Assert.Equal(new[] { "BuyRepairMoney", "BuyRepairMoneyPlayer", "BuyRepairMoney" }, Progress());
    }

    [Fact]
    public void CarEffectsPlayPauseAndStopPooledEffectsById()
    {
        // The hit handler and both smoke handlers go into CarEffects' private fields, each with a
        // pool of capacity 1.
        var effects = Build<CarEffects>(Make("Car"), car =>
        {
            Set(car, "_collisionHit", Effect(car, "Hit", 1f));
            Set(car, "_exhaustSmokes", new EffectHandlerBase[] { Effect(car, "SmokeL", 0.5f), Effect(car, "SmokeR", 0.5f) });
        });
        // Play with a position and rotation places the hit; the no-argument play starts both
        // smokes; id 99 matches no effect and is ignored.
        effects.Play(CarEffects.EffectType.CollisionHit, new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0));
        effects.Play(CarEffects.EffectType.ExhaustSmoke);
        effects.Play(99);
        var hit = GameObject.Find("Hit/HitFX(Clone)");
        Assert.Equal((new Vector3(1, 2, 3), 90f), (hit.transform.position, Mathf.Round(hit.transform.eulerAngles.y)));
        Assert.True(hit.GetComponent<ParticleSystem>().IsAlive(false) && effects.IsPlaying(CarEffects.EffectType.CollisionHit));
        // Each of the three played effects counts one alive under the ids given, and the unused id
        // 99 counts none.
        Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { 0, 13, 14, 99 }.Select(effects.CountAlive));
        // The paused hit outlives its 1 s duration, while the 0.5 s smokes end and their copies go
        // away.
        effects.Pause(CarEffects.EffectType.CollisionHit);
        Wait(1.5f);
        Assert.Equal(new[] { 1, 0, 0 }, new[] { 0, 13, 14 }.Select(effects.CountAlive));
        Assert.Null(GameObject.Find("SmokeL/SmokeLFX(Clone)"));
        // Stop ends the hit and, after a step, leaves it inactive; playing again reuses the same
        // pooled object.
        effects.Stop(CarEffects.EffectType.CollisionHit);
        Step();
        Assert.Equal((0, false), (effects.GetCountAlive(CarEffects.EffectType.CollisionHit), hit.activeSelf));
        effects.Play(CarEffects.EffectType.CollisionHit);
        Assert.True(hit.activeSelf);
    }

    [Fact]
    public void SampleSpawnersSpawnAndDespawnTheirAudioAndParticlesOnTheirTimers()
    {
        var (sfx, music) = (Prefab("Sfx").AddComponent<AudioSource>(), Prefab("Music").AddComponent<AudioSource>());
        var sparks = Prefab("Sparks").AddComponent<ParticleSystem>();
        music.gameObject.AddComponent<OnSpawnedExample>();
        sparks.gameObject.AddComponent<OnSpawnedExample>();
        // The audio spawner draws from its own pool named Audio; ParticleWaitTest spawns into the
        // Particles pool.
        Build<SpawnPool>(Make("Audio"), p =>
        {
            var spawner = p.gameObject.AddComponent<ReallySimpleAudioSpawner>();
            (p.poolName, spawner.prefab, spawner.musicPrefab) = ("Audio", sfx, music);
        });
        var particles = Pool("Particles");
        Build<ParticleWaitTest>(Make("ParticleWaitTest"), t => (t.particlesPoolName, t.particleSystemPrefab) = ("Particles", sparks));
        // FindObjectsOfType skips inactive objects, so this counts only live clones.
        Func<string, int> live = name => Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)");
        // Cumulative times: at 0.3 s one of each, with the effect's pitch randomised within 0.7 to
        // 1.4; stopping the particle system lets its despawn follow. At 2.3 s two effects and no
        // music, at 3.5 s one music and two sparks, at 5.8 s three sparks.
        string log = Log(() =>
        {
            Wait(0.3f);
            Assert.Equal((1, 1, 1), (live("Sfx"), live("Music"), live("Sparks")));
            Assert.InRange(GameObject.Find("Sfx(Clone)").GetComponent<AudioSource>().pitch, 0.7f, 1.4f);
            particles.GetComponentInChildren<ParticleSystem>().Stop(); // its particles have died out
            Wait(2f);
            Assert.Equal((2, 0), (live("Sfx"), live("Music")));
            Wait(1.2f);
            Assert.Equal((1, 2), (live("Music"), live("Sparks")));
            Wait(2.3f);
            Assert.Equal(3, live("Sparks"));
        });
        // The despawn lines come from the spawned objects' logging, and the Sparks line appears
        // only once.
        Assert.Contains("OnDespawned unning for 'Music(Clone)' in pool 'Audio'", log);
        Assert.Single(log.Split('\n'), l => l.Contains("OnDespawned unning for 'Sparks(Clone)' in pool 'Particles'"));
    }

    [Fact]
    public void PoolDestroyedAndCreatedInOneFrameRunsTheOnCreatedDelegateEachTime()
    {
        // The pool prefab lives under the inactive root, so only its copies are live pools.
        var poolPrefab = Prefab("AudioPool").AddComponent<SpawnPool>();
        poolPrefab.poolName = "Audio";
        string log = Log(() =>
        {
            Build<DeleteAndCreateInSameFrame>(Make("Samples"), d =>
            {
                d.poolPrefab = poolPrefab;
                d.gameObject.AddComponent<OnCreatedDelegateExample>();
            });
            // One step creates the first Audio pool.
            Step();
            var first = PoolManager.Pools["Audio"];
            // At 2.1 s the first pool is destroyed, null by Unity's comparison, and a new one is
            // registered under the same name.
            Wait(2.1f);
            var second = PoolManager.Pools["Audio"];
            Assert.True(first == null && second != null);
            // By 4.1 s the second is gone and a third is registered.
            Wait(2f);
            Assert.True(second == null && PoolManager.Pools["Audio"] != null);
        });
        // Three pools were created, and the OnCreated delegate ran for each.
        Assert.Equal(3, log.Split('\n').Count(l => l.Contains("Delegate ran for pool Audio")));
    }

    // Rules, branches and error paths.

    [Fact]
    public void ShellOnSceneryPlaysItsMissEffectStillHurtsWhatIsAroundAndIsReusedFromThePool()
    {
        Health bystander = null, far = null;
        GameObject rock = null;
        Play(() =>
        {
            rock = Make("Rock", null, Strike);
            rock.AddComponent<BoxCollider>();
            (bystander, far) = (Target("Bystander", Strike + new Vector3(3, 0, 0)), Target("Far", Strike + new Vector3(10, 0, 0)));
        });
        Tap(Fire);
        Step(21);
        var shell = Shells().Single();
        // Hitting the rock plays the miss effect and destroy clip; the blast still reaches the
        // bystander 3 away, who takes 10, but not Far, 10 away.
        shell.SendMessage("OnCollisionEnter", new Collision(rock, new ContactPoint(Strike)));
        // The second despawn adds no clip and no error, and the shell is not in use afterwards.
        shell.DoSelfDestruct(); // a second despawn is ignored
        Assert.Equal((90f, 100f), (bystander.CurrentHealth, far.CurrentHealth));
        Assert.NotNull(GameObject.Find("ShellMiss(Clone)"));
        Assert.Same(shell.DestroyClip, AudioSource.Played.Single());
        Assert.False(PoolManager.Pools["Projectiles"].IsSpawned(shell.transform));
        // 2 s covers the reload; fired again, the pool hands back the same shell, which hits
        // nothing and is despawned by itself after 10.1 s.
        Wait(2f);
        Tap(Fire); // the same shell again, which hits nothing
        Step();
        Assert.Same(shell, Shells().Single());
        Wait(10.1f);
        Assert.False(shell.gameObject.activeSelf);
        Assert.Equal(new[] { "GunsFired 1", "GunsFired 1" }, _events);
    }

    [Fact]
    public void InTheFirstScenesPowersComeOnlyFromStockAndFlamethrowerSharesTheTorpedoes()
    {
        PlayerPrefs.SetInt("Special_Torpedo", 1);
        // With mission 2 the highest unlocked, Play starts Mission2 with one torpedo in stock.
        Play(null, 2);
        // Repair shows 0 in red, and Flamethrower shows the torpedo stock of 1.
        Assert.Equal(("0", "1"), (Label(Repair), Label(Flamethrower)));
        Assert.Equal(Color.red, GameObject.Find(Repair + "/Label").GetComponent<Text>().color);
        Tap(Repair);
        Tap(Flamethrower);
        Step(2);
        // Tapping an empty Repair offers no ad, Flamethrower spends the torpedo, no ad icon or
        // boost is found and the game keeps running.
        Assert.Null(GameObject.Find("Power-Ups/RepairAd") ?? GameObject.Find("Power-Ups/TorpedoAd") ?? GameObject.Find(Boost));
        Assert.Equal(new[] { "SpecialUsed Flamethrower 1" }, _events);
        Assert.Equal((0, 1f), (Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo], Time.timeScale));
        Assert.DoesNotContain(U3dPlugin.Calls, c => c.Args[0] == ADsID.Repair);
    }

    [Fact]
    public void WithNoAdReadyNothingIsGrantedAndTheGameGoesOn()
    {
        // With no ad ready, the Repair and Boost taps grant nothing: damage stays 10 and the game
        // goes on with the no-ad dialog.
        U3dPlugin.AdsAvailable = false;
        Play();
        Tap(Repair);
        Tap(Boost);
        Step(2);
        Assert.Equal((0, 10f), (Account.Instance.SpecialPowerAmounts[SpecialType.Repair], Ship().damage));
        Assert.Equal((1f, false, "暂无广告"), (Time.timeScale, PlayerPrefsManager.isPause, DialogMgr.Instance.text.text));
    }

    // The scenes' part.

    // Where the first shell of the Fire button is 20 frames after the frame it is fired.
    static readonly Vector3 Strike = new Vector3(0, -16.1f, 84.5f);

    // The start: the first scene, the clicks given there, then the campaign's highest unlocked
    // mission (5, in the Baltics, unless said) from its menus, stepped to the frame after the
    // player's ship spawns. Each mission scene holds the player's spawner and what content puts in.
    void Play(Action content = null, int unlocked = 5, params string[] clicks)
    {
        // Makes unlocked the highest mission, which the missions menu selects.
        SecurePlayerPrefs.SetInt("completedLevel", unlocked);
        SceneContent["Essentials"] = Essentials;
        // Missions 1 to 29 all get this builder, so whichever one the menus start holds the
        // spawner and the content, and content runs again on each load, as on restart and next.
        for (int mission = 1; mission <= 29; mission++)
        {
            SceneContent["Mission" + mission] = () =>
            {
                Make("PlayerSpawner").AddComponent<PlayerSpawner>();
                if (content != null)
                {
                    content();
                }
            };
        }
        Boot();
        // The extra clicks come first, in the first scene, then the three menu clicks, with one
        // step after each.
        foreach (string button in clicks.Concat(new[] { "MainMenu/PlayBTN", "GameModes/CampaignBTN", "Missions/StartBTN" }))
        {
            Tap(button);
            Step();
        }
        // Steps until the selected mission's scene is loaded, with no cap on the count, then two
        // more so the ship spawns.
        while (!SceneManager.GetSceneByName("Mission" + unlocked).isLoaded)
        {
            Step();
        }
        Step(2);
    }

    // What Essentials holds: the pools and their spawner, the camera rig, and the HUD with the Fire
    // button, the touch panel, the special powers (Repair, then Flamethrower), the attack boost
    // offer, whose button asks for the ad, and the zoom button with its levels.
    void Essentials()
    {
        // Pools are registered under their names in PoolManager.Pools, where Shells and Spawned
        // look them up.
        Pool("Ships");
        Pool("Projectiles");
        Make("SpawnManager").AddComponent<SpawnManager>();
        var controls = Make("NewControls", Make("HUD").transform);
        Build<CrossPlatformButton>(Make("Fire", controls.transform), b => b.buttonInput = ButtonInputs.Fire);
        var touch = Make("TouchPanel", controls.transform).AddComponent<CameraTouchPanel>();
        Build<SpecialPowers>(Make("Power-Ups", controls.transform), p =>
        {
            // Each power gets a button, label and Infinity marker named after its type, giving the
            // Power-Ups/Repair and Power-Ups/Flamethrower paths.
            foreach (SpecialType type in new[] { SpecialType.Repair, SpecialType.Flamethrower })
            {
                var button = Make(type.ToString(), p.transform);
                p.Specials.Add(new SpecialPowers.Power { Type = type, Button = button.AddComponent<UIButton>(),
                    Label = Make("Label", button.transform).AddComponent<Text>(), Infinity = Make("Infinity", button.transform) });
            }
            (p.RepairAdImage, p.TorpedoAdImage) = (Make("RepairAd", p.transform), Make("TorpedoAd", p.transform));
        });
        Build<GameUIPanel>(Make("GameUIPanel", controls.transform.parent), p =>
        {
            // The attack boost button asks GameUIPanel for the ad.
            p.airPenetrator = Make("AirPenetrator", p.transform);
            p.airPenetrator.AddComponent<UIButton>().onClick.AddListener(p.AirPenetratorAds);
        });
        // Rig, then Shake, then Main Camera, so the shake moves the camera inside the rig's yaw.
        var rig = Make("CameraRig");
        var shake = Make("Shake", rig.transform).AddComponent<CameraShake>();
        Make("Main Camera", shake.transform).AddComponent<Camera>().gameObject.tag = "MainCamera";
        // Turn speed 2 and yaw limits of -30 to 30, which the look test relies on.
        Build<GameCamera>(rig, c => (c.TouchPanel, c.HoriontalSpeed, c.MinYawAngle, c.MaxYawAngle) = (touch, 2, -30, 30));
        Build<CameraZoom>(Make("Zoom", controls.transform), z =>
        {
            (z.zoomtype, z.FOVValue, z.ZoomValue, z.HeightValue) = (CameraZoom.ZoomType.Hybrid, new List<float> { 40, 20 }, new List<float> { 10, 20 }, new List<float> { 4, 3 });
            // Each level's yaw range goes with its field of view, height and distance, and the
            // button sends the zoom input through EventManager.
            z.YawValue = new List<Vector2> { new Vector2(-20, 20), new Vector2(-10, 10) };
            z.gameObject.AddComponent<UIButton>().onClick.AddListener(EventManager.ZoomInput);
        });
    }

    // A tap within the frame, before the game's next update.
    static void Tap(string path) => EngineHost.Click(GameObject.Find(path));

    /// <summary>
    /// The spawned ship, found by its clone name.
    /// </summary>
    static PlayerFireable Ship() => GameObject.Find("TankPlayer(Clone)").GetComponent<PlayerFireable>();

    /// <summary>
    /// GetComponentsInChildren skips inactive objects, so despawned shells drop out.
    /// </summary>
    static Projectile[] Shells() => PoolManager.Pools["Projectiles"].GetComponentsInChildren<Projectile>();

    static string Label(string power) => GameObject.Find(power + "/Label").GetComponent<Text>().text;

    class TreeBehavior : Behavior
    {
    }

    /// <summary>
    /// The position is set after parenting, so it is a world position.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// A prefab under the inactive root, so it never runs itself.
    /// </summary>
    GameObject Prefab(string name) => Make(name, _assets.transform);

    // A private inspector field ([SerializeField]).
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// The object is named name + "Pool" and registered as name.
    /// </summary>
    static SpawnPool Pool(string name) => Build<SpawnPool>(Make(name + "Pool"), p => p.poolName = name);

    // A shell asset of the mission, with its hit and miss effects and sounds.
    T Asset<T>(string name) where T : Projectile
    {
        // The hit and miss effects are prefabs named name + "Hit" and name + "Miss", and each clip
        // is a new object, so tests can tell which one played.
        var shell = Prefab(name).AddComponent<T>();
        (shell.HitFX, shell.DestroyFX) = (Prefab(name + "Hit"), Prefab(name + "Miss"));
        (shell.HitClip, shell.DestroyClip) = (new AudioClip(), new AudioClip());
        return shell;
    }

    // Something of the enemy's that can be hit: its hit points and collider.
    static Health Target(string name, Vector3 position)
    {
        // Tagged Enemy with a sphere collider, so shells and aim treat it as an enemy; its health
        // starts at 100, as the untouched targets read.
        var go = Make(name, null, position);
        go.tag = "Enemy";
        go.AddComponent<SphereCollider>();
        return go.AddComponent<Health>();
    }

    // An enemy tank with its AI and its gun, which aims true, and its shell.
    static EnemyFireable EnemyTank<T>(string name, Vector3 position, Projectile shell, Transform parent = null) where T : EnemyTankAI
    {
        // The gun sits at the tank's own position, with Veteran difficulty and a 2 s reload, which
        // the waits of 2.1 s cover.
        var tank = Make(name, parent, position);
        tank.tag = "Enemy";
        tank.AddComponent<Health>();
        tank.AddComponent<T>();
        var guns = tank.AddComponent<EnemyFireable>();
        (guns.shell, guns.Difficulty, guns.Guns) = (shell.gameObject, DifficultyType.Veteran, new[] { Make("Gun", tank.transform, position).AddComponent<Gun>() });
        guns.Guns[0].ReloadTime = 2;
        return guns;
    }

    static Health Enemy(Vector3 position, out ParticleSystem fire)
    {
        // NotifyEntityDeath sends OnEnemyDeath on death, and PlayDeathFX holds the fire particle
        // system.
        var enemy = Make("Enemy", null, position);
        var health = enemy.AddComponent<Health>();
        enemy.AddComponent<EnemyTankAI>();
        enemy.AddComponent<NotifyEntityDeath>().Event = "OnEnemyDeath";
        fire = Make("Fire", enemy.transform).AddComponent<ParticleSystem>();
        Make("FX", enemy.transform).AddComponent<PlayDeathFX>().fire = new[] { fire };
        // One step lets the new components start before the caller damages the enemy.
        Step();
        return health;
    }

    static void Crates()
    {
        // The manager that drops crates when enemies die.
        Make("PickupManager").AddComponent<PickupManager>();
    }

    // Seeds the draws so that the next drop chance (24 in 100) hits or misses, and a hit draws the
    // crate's odds (1 to 23: 1-3 repair, 13-23 cash) when given.
    static void Chance(bool hit, int odds = 0)
    {
        // Tries seeds 0 to 9999 and re-seeds with the first that gives the wanted draws; First
        // throws if none does. The draws tried here must match the game's next draws in kind and
        // order.
        Random.InitState(Enumerable.Range(0, 10000).First(s =>
        {
            Random.InitState(s);
            return Random.Range(0, 100) <= 23 == hit && (odds == 0 || Random.Range(1, 24) == odds);
        }));
    }

    static Pickup Crate(PickupType type)
    {
        // At x = 10 with a Box child, the part that flies to the ship.
        var crate = Make("Crate", null, new Vector3(10, 0, 0)).AddComponent<Pickup>();
        (crate.Type, crate.PickupSound) = (type, new AudioClip());
        Make("Box", crate.transform, crate.transform.position);
        return crate;
    }

    /// <summary>
    /// Returns the Text that PickupMessage writes into.
    /// </summary>
    static Text PickupText() =>
        Build<PickupMessage>(Make("PickupMessage"), m => m.Message = Make("Message", m.transform).AddComponent<Text>()).Message;

    /// <summary>
    /// The buy button's PurchaseSpecialPower, with its price shown in a child Text.
    /// </summary>
    static PurchaseSpecialPower Purchase(SpecialType type, CurrencyType currency, int price) =>
        Build<UIButton>(Make("Buy" + type), button =>
        {
            var buy = button.gameObject.AddComponent<PurchaseSpecialPower>();
            (buy.SpecialType, buy.currencyType, buy.Price) = (type, currency, price);
            buy.PriceText = Make("Price", button.transform).AddComponent<Text>();
        }).GetComponent<PurchaseSpecialPower>();

    PoolableEffectHandler Effect(Component owner, string name, float duration)
    {
        // The handler's private fields get a pool of capacity 1 and a prefab under the inactive
        // root whose PoolableEffect lasts the given duration.
        var handler = Make(name, owner.transform).AddComponent<PoolableEffectHandler>();
        var prefab = Prefab(name + "FX");
        prefab.AddComponent<ParticleSystem>();
        prefab.AddComponent<PoolableEffect>().Duration = duration;
        Set(handler, "_pool", handler.gameObject.AddComponent<PoolBase>());
        Set(handler, "_prefab", prefab.GetComponent<PoolableEffect>());
        Set(handler, "_capacity", 1);
        return handler;
    }

    /// <summary>
    /// Arguments of the plugin's getGameProgress calls, in the order made.
    /// </summary>
    static IEnumerable<string> Progress() =>
        U3dPlugin.Calls.Where(c => c.Method == "getGameProgress").Select(c => c.Args[0]);

    // What the game writes to the Debug log while run runs.
    static string Log(Action run)
    {
        // The Debug log reaches Console in this host; output is restored in finally, even when an
        // assertion in run throws.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { run(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>
    /// Passes when the points are less than 0.1 apart, and the message shows both.
    /// </summary>
    static void AssertNear(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.1f, $"expected {expected}, was {actual}");
}
