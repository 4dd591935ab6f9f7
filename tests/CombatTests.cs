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
using UnityEngine.UI;
using WelbeVel.Effects.Impl;
using WelbeVel.Pool.Impl;
using WelbeVel.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// Jobs of combat (issue 6): fire and hit, death, crates, special powers (used, had by ad, bought),
// the attack boost ad, pooled effects and the PoolManager sample scripts.
public class CombatTests : GameTest, IDisposable
{
    readonly List<string> _events = new List<string>();
    readonly GameObject _assets;

    public CombatTests()
    {
        // Prefabs are assets, not scene objects: they sit under an inactive root, so only their copies wake.
        _assets = new GameObject("Assets");
        _assets.SetActive(false);
        Listen(true);
    }

    public new void Dispose()
    {
        Listen(false);
        ScriptLocalization.Terms.Remove("Daily Spins/Cash Reward");
        base.Dispose();
    }

    void Listen(bool on)
    {
        foreach (EventInfo e in typeof(EventManager).GetEvents().Where(e => Recorded.Contains(e.Name)))
        {
            var handler = Delegate.CreateDelegate(e.EventHandlerType, this, GetType().GetMethod(e.Name, BindingFlags.Instance | BindingFlags.NonPublic));
            (on ? e.GetAddMethod() : e.GetRemoveMethod()).Invoke(null, new object[] { handler });
        }
    }

    static readonly string[] Recorded = { "OnGunsFired", "OnPlayerKilled", "OnEnemyKilled", "OnDropPickup", "OnPickup", "OnSpecialUsed" };
    void OnGunsFired(float intensity) => _events.Add("GunsFired " + intensity);
    void OnPlayerKilled() => _events.Add("PlayerKilled");
    void OnEnemyKilled(Transform enemy) => _events.Add("EnemyKilled " + enemy.name);
    void OnDropPickup(Vector3 position) => _events.Add("DropPickup " + position);
    void OnPickup(PickupType type, float amount) => _events.Add("Pickup " + type + " " + amount);
    void OnSpecialUsed(SpecialType type, int amount) => _events.Add("SpecialUsed " + type + " " + amount);

    [Fact]
    public void FiredShellFliesFromThePoolAndDamagesWhatItHitsAndWhatIsAround()
    {
        var pool = Projectiles();
        var shell = Shell<Projectile>("Shell", moves: true);
        shell.DamageRadius = 50;
        var guns = Ship(shell.gameObject, damage: 30);
        var target = Target("Target", new Vector3(0, 0, 100));
        var (near, far) = (Target("Near", new Vector3(20, 0, 100)), Target("Far", new Vector3(0, 0, 300)));
        Step();
        guns.OnFireCommand(Vector3.zero, target.transform, true);
        var flying = pool.GetComponentInChildren<Projectile>();
        Step(20);
        Assert.InRange(flying.transform.position.z, 50f, 100f);
        flying.gameObject.SendMessage("OnCollisionEnter", new Collision(target.gameObject, new ContactPoint(flying.transform.position)));
        Assert.Equal(new[] { 70f, 70f, 100f }, new[] { target.CurrentHealth, near.CurrentHealth, far.CurrentHealth });
        Assert.Same(guns.transform, target.lastAttacker);
        Assert.Equal(new[] { "GunsFired 1" }, _events);
        Assert.Equal(flying.transform.position, GameObject.Find("ShellHit(Clone)").transform.position);
        Assert.Same(shell.HitClip, AudioSource.Played.Single());
        Assert.False(pool.IsSpawned(flying.transform) || flying.gameObject.activeSelf);
    }

    [Fact]
    public void PathShellAndTrajectoryShellArcOntoTheirTargets()
    {
        var pool = Projectiles();
        var path = Shell<PathShell>("PathShell");
        path.Path = path.gameObject.AddComponent<DOTweenPath>();
        path.Path.wps = new List<Vector3> { Vector3.zero, new Vector3(50, 20, 0), new Vector3(100, 0, 0) };
        (path.baseDistance, path.baseDuration) = (100, 1);
        var guns = Ship(path.gameObject);
        guns.Guns[0].ReloadTime = 0;
        Step();
        guns.OnFireCommand(new Vector3(0, 0, 200), null, false); // twice the authored range: twice as high and long
        var pathShell = pool.GetComponentInChildren<PathShell>().transform;
        Wait(1f);
        Assert.InRange(pathShell.position.y, 30f, 41f);
        Wait(1.1f);
        AssertNear(new Vector3(0, 0, 200), pathShell.position);
        guns.shell = Shell<TrajectoryShell>("ArcShell").gameObject;
        guns.OnFireCommand(new Vector3(0, 0, 100), null, false);
        var arc = pool.GetComponentInChildren<TrajectoryShell>().transform;
        Wait(0.2f);
        Assert.True(arc.position.y > 5f);
        Wait(0.2f);
        AssertNear(new Vector3(0, arc.position.y, 100), arc.position);
        Assert.False(pool.IsSpawned(arc));
    }

    [Fact]
    public void EnemyDeathPlaysItsFireTellsTheTreesAndDropsACrateWhereItDiedByChance()
    {
        var tree = Make("EnemyTree").AddComponent<TreeBehavior>();
        Make("BehaviorManager").AddComponent<BehaviorManager>().BehaviorTrees.Add(new BehaviorManager.BehaviorTree { behavior = tree });
        Crates();
        var enemy = Enemy(new Vector3(30, 0, 40), out ParticleSystem fire);
        Chance(true);
        enemy.TakeDamage(150);
        enemy.TakeDamage(10);
        Assert.Equal(new[] { "EnemyKilled Enemy", "DropPickup " + new Vector3(30, 0, 40) }, _events);
        Assert.True(fire.gameObject.activeSelf && fire.IsAlive(false));
        Assert.Equal(new[] { "OnEnemyDeath" }, tree.ReceivedEvents);
        var crate = GameObject.Find("Crate(Clone)").transform;
        Assert.Equal((new Vector3(30, 0, 40), null), (crate.position, crate.parent));
        Chance(false);
        Enemy(Vector3.zero, out _).TakeDamage(100);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Crate(Clone)");
        int completed = 0;
        enemy.gameObject.AddComponent<Death>().DoDeath(() => completed++);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void DrivingIntoCratesStocksAPowerOrReportsCashShowsTheMessageAndTheCrateFliesToTheShip()
    {
        var message = PickupText();
        var hull = Make("Hull", Make("TankPlayer(Clone)", null, new Vector3(10, 0, 0)).transform).AddComponent<BoxCollider>();
        var crate = Crate(PickupType.Torpedo);
        float restY = message.transform.localPosition.y;
        Step();
        crate.gameObject.SendMessage("OnTriggerEnter", hull);
        crate.gameObject.SendMessage("OnTriggerEnter", hull);
        Assert.Equal(1, Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo]);
        Assert.Equal(new[] { "Pickup Torpedo 1" }, _events);
        Assert.Equal(("+1 喷火器", true), (message.text, message.gameObject.activeSelf));
        Wait(0.2f);
        Assert.InRange(crate.transform.GetChild(0).position.x, 1f, 9f);
        Assert.True(message.transform.localPosition.y > restY);
        Wait(0.2f);
        Assert.True(crate == null);
        Assert.Same(crate.PickupSound, AudioSource.Played.Single());
        Wait(3f);
        Assert.Equal((false, restY), (message.gameObject.activeSelf, message.transform.localPosition.y));
        ScriptLocalization.Terms["Daily Spins/Cash Reward"] = "Cash";
        var stats = GameStats.Instance;
        Crate(PickupType.Cash).gameObject.SendMessage("OnTriggerEnter", hull); // reported, not stocked
        Assert.Equal((200f, "+200 Cash", 1), (stats.TotalPickedUpCash, message.text, Account.Instance.SpecialPowerAmounts.Values.Sum()));
    }

    [Fact]
    public void SpecialButtonUsesOneFromTheStockAndRepairsTheShip()
    {
        PlayerPrefsManager.SelectSceneIndex = 1;
        Account.Instance.SpecialPowerAmounts[SpecialType.Repair] = 2;
        var shown = new List<string>();
        var powerUps = Build<PowerUpsEvent>(Make("PowerUps"), e => (e.OnClick, e.OnUse) = (new PowerUpsEvent.SpecialUnityEvent(), new PowerUpsEvent.SpecialUnityEvent()));
        powerUps.OnClick.AddListener(t => shown.Add("clicked " + t));
        powerUps.OnUse.AddListener(t => shown.Add("used " + t));
        var health = Ship(null).gameObject.AddComponent<PlayerHealth>();
        var notification = Build<SpecialPowerNotification>(Make("Notification"), n => n.NotificationText = n.gameObject.AddComponent<Text>());
        var powers = Buttons();
        health.TakeDamage(60);
        EngineHost.Click(powers.Specials[0].Button.gameObject);
        Assert.Equal((100f, 1), (health.CurrentHealth, Account.Instance.SpecialPowerAmounts[SpecialType.Repair]));
        Assert.Equal(new[] { "clicked Repair", "used Repair" }, shown);
        Assert.Equal(("1", "1"), (powers.Specials[0].Label.text, notification.NotificationText.text));
    }

    [Fact]
    public void TorpedoSpecialFiresAFanOfThreeShellsForEachStockedTorpedo()
    {
        var pool = Projectiles();
        Make("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
        var ship = Ship(null);
        var fan = ship.gameObject.AddComponent<SpecialFireable>();
        (fan.SpecialPowerType, fan.shell, fan.Guns) = (SpecialType.Torpedo, Shell<Projectile>("Torpedo", moves: true).gameObject, ship.Guns);
        fan.InitializeSpecial(40);
        Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo] = 1;
        Step();
        EventManager.SpecialClicked(SpecialType.Torpedo, 1);
        EventManager.SpecialClicked(SpecialType.Torpedo, 1); // none left
        Step(30);
        var shells = pool.GetComponentsInChildren<Projectile>();
        Assert.Equal(new[] { 1, 0, -1 }, shells.Select(s => Math.Sign(s.transform.position.x)));
        Assert.All(shells, s => Assert.Equal((60f, true, LayerMask.NameToLayer("SpecialPower")), (s.damage, s.UseDamageRadius, s.gameObject.layer)));
        Assert.Equal(0, Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo]);
        Assert.Equal(new[] { "SpecialUsed Torpedo 1" }, _events);
    }

    [Fact]
    public void EmptyRepairAndFlamethrowerAreHadByARewardedAdAndTheGameResumes()
    {
        PlayerPrefsManager.SelectSceneIndex = 5;
        var dialog = Dialog();
        Ship(null);
        var powers = Buttons();
        Assert.True(powers.RepairAdImage.activeSelf && powers.TorpedoAdImage.activeSelf);
        EngineHost.Click(powers.Specials[0].Button.gameObject);
        Assert.Equal((0f, true), (Time.timeScale, PlayerPrefsManager.isPause));
        Step(2);
        Assert.Equal((1, 1), (Account.Instance.SpecialPowerAmounts[SpecialType.Repair], PlayerPrefs.GetInt("Special_Repair")));
        Assert.Equal((1f, false, "获得修理道具*1"), (Time.timeScale, PlayerPrefsManager.isPause, dialog.text));
        EngineHost.Click(powers.Specials[1].Button.gameObject);
        Step(2);
        Assert.Equal((1, 1), (Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower], PlayerPrefs.GetInt("Special_Flamethrower")));
        Assert.Equal("获得喷火器弹药*1", dialog.text);
        Assert.False(powers.RepairAdImage.activeSelf || powers.TorpedoAdImage.activeSelf);
        EngineHost.Click(powers.Specials[0].Button.gameObject); // now used from the stock
        Assert.Equal(0, Account.Instance.SpecialPowerAmounts[SpecialType.Repair]);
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
        EngineHost.Click(buy.gameObject); // 100 left
        Assert.Equal(100, Account.Instance.SoftCurrency);
        Assert.Equal((2, 2), (Account.Instance.SpecialPowerAmounts[SpecialType.Repair], PlayerPrefs.GetInt("Special_Repair")));
        Assert.Equal(new[] { "BuyRepairMoney", "BuyRepairMoneyPlayer", "BuyRepairMoney" }, Progress());
    }

    [Fact]
    public void AttackBoostAdRaisesThePlayersDamageByHalfForTheLevel()
    {
        PlayerPrefsManager.SelectSceneIndex = 5;
        var dialog = Dialog();
        var guns = Ship(null, damage: 40);
        var panel = BoostPanel();
        Assert.True(panel.airPenetrator.activeSelf);
        EngineHost.Click(panel.airPenetrator);
        Assert.Equal(0f, Time.timeScale);
        Step(2);
        Assert.Equal((60f, false), (guns.damage, panel.airPenetrator.activeSelf));
        Assert.Equal((1f, false, "攻击力+50%激活成功，本关有效"), (Time.timeScale, PlayerPrefsManager.isPause, dialog.text));
    }

    [Fact]
    public void CarEffectsPlayPauseAndStopPooledEffectsById()
    {
        var effects = Build<CarEffects>(Make("Car"), car =>
        {
            Set(car, "_collisionHit", Effect(car, "Hit", 1f));
            Set(car, "_exhaustSmokes", new EffectHandlerBase[] { Effect(car, "SmokeL", 0.5f), Effect(car, "SmokeR", 0.5f) });
        });
        effects.Play(CarEffects.EffectType.CollisionHit, new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0));
        effects.Play(CarEffects.EffectType.ExhaustSmoke);
        effects.Play(99);
        var hit = GameObject.Find("Hit/HitFX(Clone)");
        Assert.Equal((new Vector3(1, 2, 3), 90f), (hit.transform.position, Mathf.Round(hit.transform.eulerAngles.y)));
        Assert.True(hit.GetComponent<ParticleSystem>().IsAlive(false) && effects.IsPlaying(CarEffects.EffectType.CollisionHit));
        Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { 0, 13, 14, 99 }.Select(effects.CountAlive));
        effects.Pause(CarEffects.EffectType.CollisionHit);
        Wait(1.5f);
        Assert.Equal(new[] { 1, 0, 0 }, new[] { 0, 13, 14 }.Select(effects.CountAlive));
        Assert.Null(GameObject.Find("SmokeL/SmokeLFX(Clone)"));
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
        Build<SpawnPool>(Make("Audio"), p =>
        {
            var spawner = p.gameObject.AddComponent<ReallySimpleAudioSpawner>();
            (p.poolName, spawner.prefab, spawner.musicPrefab) = ("Audio", sfx, music);
        });
        var particles = Pool("Particles");
        Build<ParticleWaitTest>(Make("ParticleWaitTest"), t => (t.particlesPoolName, t.particleSystemPrefab) = ("Particles", sparks));
        Func<string, int> live = name => Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)");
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
        Assert.Contains("OnDespawned unning for 'Music(Clone)' in pool 'Audio'", log);
        Assert.Single(log.Split('\n'), l => l.Contains("OnDespawned unning for 'Sparks(Clone)' in pool 'Particles'"));
    }

    [Fact]
    public void PoolDestroyedAndCreatedInOneFrameRunsTheOnCreatedDelegateEachTime()
    {
        var poolPrefab = Prefab("AudioPool").AddComponent<SpawnPool>();
        poolPrefab.poolName = "Audio";
        string log = Log(() =>
        {
            Build<DeleteAndCreateInSameFrame>(Make("Samples"), d =>
            {
                d.poolPrefab = poolPrefab;
                d.gameObject.AddComponent<OnCreatedDelegateExample>();
            });
            Step();
            var first = PoolManager.Pools["Audio"];
            Wait(2.1f);
            var second = PoolManager.Pools["Audio"];
            Assert.True(first == null && second != null);
            Wait(2f);
            Assert.True(second == null && PoolManager.Pools["Audio"] != null);
        });
        Assert.Equal(3, log.Split('\n').Count(l => l.Contains("Delegate ran for pool Audio")));
    }

    // Rules, branches and error paths.

    [Fact]
    public void ShellOnSceneryPlaysItsMissEffectSparesWhatIsAroundAndTheGunWaitsForItsReload()
    {
        var pool = Projectiles();
        var shell = Shell<Projectile>("Shell");
        (shell.DamageRadius, shell.selfDestructTime) = (50, 1);
        var guns = Ship(shell.gameObject);
        var bystander = Target("Bystander", new Vector3(0, 0, 10));
        var rock = Make("Rock", null, new Vector3(0, 0, 5));
        rock.AddComponent<BoxCollider>();
        Step();
        guns.OnFireCommand(rock.transform.position, null, false);
        guns.OnFireCommand(rock.transform.position, null, false); // still reloading
        var flying = pool.GetComponentsInChildren<Projectile>().Single();
        flying.gameObject.SendMessage("OnCollisionEnter", new Collision(rock, new ContactPoint(rock.transform.position)));
        flying.DoSelfDestruct(); // a second despawn is ignored
        Assert.Equal(100f, bystander.CurrentHealth);
        Assert.NotNull(GameObject.Find("ShellMiss(Clone)"));
        Assert.Same(shell.DestroyClip, AudioSource.Played.Single());
        Assert.False(pool.IsSpawned(flying.transform));
        Wait(2.1f);
        guns.OnFireCommand(new Vector3(0, 0, 100), null, false); // the same shell again, which hits nothing
        Assert.Same(flying, pool.GetComponentsInChildren<Projectile>().Single());
        Wait(1.1f);
        Assert.False(flying.gameObject.activeSelf);
        Assert.Equal(new[] { "GunsFired 1", "GunsFired 1" }, _events);
    }

    [Fact]
    public void PlayerDeathIsReportedOnceAndARepairRestoresTheShipAndPutsOutItsFire()
    {
        var ship = Make("TankPlayer(Clone)");
        var health = ship.AddComponent<PlayerHealth>();
        var fire = Make("Fire", ship.transform).AddComponent<ParticleSystem>();
        Make("FX", ship.transform).AddComponent<PlayDeathFX>().fire = new[] { fire };
        Step();
        health.TakeDamage(150);
        health.TakeDamage(10);
        Assert.Equal(new[] { "PlayerKilled" }, _events);
        Assert.True(fire.gameObject.activeSelf);
        EventManager.SpecialUsed(SpecialType.Repair, 1);
        Assert.Equal(100f, health.CurrentHealth);
        Assert.False(fire.gameObject.activeSelf || fire.IsAlive(false));
    }

    [Fact]
    public void InTheFirstScenesPowersComeOnlyFromStockAndFlamethrowerSharesTheTorpedoes()
    {
        PlayerPrefsManager.SelectSceneIndex = 2;
        Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo] = 1;
        Ship(null);
        var powers = Buttons();
        var panel = BoostPanel();
        Assert.Equal(("0", "1"), (powers.Specials[0].Label.text, powers.Specials[1].Label.text));
        Assert.Equal(powers.EmptyColor, powers.Specials[0].Label.color);
        EngineHost.Click(powers.Specials[0].Button.gameObject);
        EngineHost.Click(powers.Specials[1].Button.gameObject);
        Step(2);
        Assert.False(powers.RepairAdImage.activeSelf || powers.TorpedoAdImage.activeSelf || panel.airPenetrator.activeSelf);
        Assert.Equal(new[] { "SpecialUsed Flamethrower 1" }, _events);
        Assert.Equal((0, 1f), (Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo], Time.timeScale));
        Assert.DoesNotContain(U3dPlugin.Calls, c => c.Args[0] == ADsID.Repair);
    }

    [Fact]
    public void WithNoAdReadyNothingIsGrantedAndTheGameGoesOn()
    {
        PlayerPrefsManager.SelectSceneIndex = 5;
        U3dPlugin.AdsAvailable = false;
        var dialog = Dialog();
        var guns = Ship(null);
        var powers = Buttons();
        var panel = BoostPanel();
        EngineHost.Click(powers.Specials[0].Button.gameObject);
        EngineHost.Click(panel.airPenetrator);
        Step(2);
        Assert.Equal((0, 10f), (Account.Instance.SpecialPowerAmounts[SpecialType.Repair], guns.damage));
        Assert.Equal((1f, false, "暂无广告"), (Time.timeScale, PlayerPrefsManager.isPause, dialog.text));
    }

    // The scene's part.

    class TreeBehavior : Behavior
    {
    }

    static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = position;
        return go;
    }

    GameObject Prefab(string name) => Make(name, _assets.transform);

    // A private inspector field ([SerializeField]).
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static SpawnPool Pool(string name) => Build<SpawnPool>(Make(name + "Pool"), p => p.poolName = name);

    // The level's pools and the spawner that answers the projectile requests.
    static SpawnPool Projectiles()
    {
        Pool("Ships");
        Make("SpawnManager").AddComponent<SpawnManager>();
        return Pool("Projectiles");
    }

    T Shell<T>(string name, bool moves = false) where T : Projectile
    {
        var shell = Prefab(name).AddComponent<T>();
        (shell.HitFX, shell.DestroyFX) = (Prefab(name + "Hit"), Prefab(name + "Miss"));
        (shell.HitClip, shell.DestroyClip) = (new AudioClip(), new AudioClip());
        if (moves)
        {
            shell.gameObject.AddComponent<MoveInDirection>();
        }
        return shell;
    }

    static PlayerFireable Ship(GameObject shell, float damage = 10f)
    {
        var ship = Make("TankPlayer(Clone)");
        var guns = ship.AddComponent<PlayerFireable>();
        (guns.Guns, guns.shell, guns.damage) = (new[] { Make("Gun", ship.transform).AddComponent<Gun>() }, shell, damage);
        return guns;
    }

    static Health Target(string name, Vector3 position)
    {
        var go = Make(name, null, position);
        go.AddComponent<SphereCollider>();
        return go.AddComponent<Health>();
    }

    static Health Enemy(Vector3 position, out ParticleSystem fire)
    {
        var enemy = Make("Enemy", null, position);
        var health = enemy.AddComponent<Health>();
        enemy.AddComponent<EnemyTankAI>();
        enemy.AddComponent<NotifyEntityDeath>().Event = "OnEnemyDeath";
        fire = Make("Fire", enemy.transform).AddComponent<ParticleSystem>();
        Make("FX", enemy.transform).AddComponent<PlayDeathFX>().fire = new[] { fire };
        Step();
        return health;
    }

    void Crates()
    {
        Make("PickupManager").AddComponent<PickupManager>();
        foreach (PickupType type in Enum.GetValues(typeof(PickupType)))
        {
            Database.Instance.Pickups.Add(new Database.Pickup { Type = type, Prefab = Prefab("Crate") });
        }
    }

    // Seeds the draws so that the next drop chance (24 in 100) hits or misses.
    static void Chance(bool hit)
    {
        Random.InitState(Enumerable.Range(0, 100).First(s =>
        {
            Random.InitState(s);
            return Random.Range(0, 100) <= 23 == hit;
        }));
    }

    static Pickup Crate(PickupType type)
    {
        var crate = Make("Crate").AddComponent<Pickup>();
        (crate.Type, crate.PickupSound) = (type, new AudioClip());
        Make("Box", crate.transform);
        return crate;
    }

    static Text PickupText() =>
        Build<PickupMessage>(Make("PickupMessage"), m => m.Message = Make("Message", m.transform).AddComponent<Text>()).Message;

    static Text Dialog() => Build<DialogMgr>(Make("DialogMgr"), d =>
    {
        d.dialog = Make("Dialog", d.transform);
        d.text = Make("Text", d.dialog.transform).AddComponent<Text>();
    }).text;

    // The level's special power buttons: Repair, then Flamethrower.
    static SpecialPowers Buttons()
    {
        Database.Instance.Tanks.Add(new Database.Tank { ID = "Tank" });
        var powers = Build<SpecialPowers>(Make("SpecialPowers"), p =>
        {
            foreach (SpecialType type in new[] { SpecialType.Repair, SpecialType.Flamethrower })
            {
                var button = Make(type + "Button", p.transform);
                p.Specials.Add(new SpecialPowers.Power { Type = type, Button = button.AddComponent<UIButton>(),
                    Label = Make("Label", button.transform).AddComponent<Text>(), Infinity = Make("Infinity", button.transform) });
            }
            (p.RepairAdImage, p.TorpedoAdImage) = (Make("RepairAd", p.transform), Make("TorpedoAd", p.transform));
        });
        Step();
        return powers;
    }

    static PurchaseSpecialPower Purchase(SpecialType type, CurrencyType currency, int price) =>
        Build<UIButton>(Make("Buy" + type), button =>
        {
            var buy = button.gameObject.AddComponent<PurchaseSpecialPower>();
            (buy.SpecialType, buy.currencyType, buy.Price) = (type, currency, price);
            buy.PriceText = Make("Price", button.transform).AddComponent<Text>();
        }).GetComponent<PurchaseSpecialPower>();

    // The level's panel with the attack boost offer, whose button asks for the ad.
    static GameUIPanel BoostPanel() => Build<GameUIPanel>(Make("GameUIPanel"), p =>
    {
        p.airPenetrator = Make("AirPenetrator", p.transform);
        p.airPenetrator.AddComponent<UIButton>().onClick.AddListener(p.AirPenetratorAds);
    });

    PoolableEffectHandler Effect(Component owner, string name, float duration)
    {
        var handler = Make(name, owner.transform).AddComponent<PoolableEffectHandler>();
        var prefab = Prefab(name + "FX");
        prefab.AddComponent<ParticleSystem>();
        prefab.AddComponent<PoolableEffect>().Duration = duration;
        Set(handler, "_pool", handler.gameObject.AddComponent<PoolBase>());
        Set(handler, "_prefab", prefab.GetComponent<PoolableEffect>());
        Set(handler, "_capacity", 1);
        return handler;
    }

    static IEnumerable<string> Progress() =>
        U3dPlugin.Calls.Where(c => c.Method == "getGameProgress").Select(c => c.Args[0]);

    // What the game writes to the Debug log while run runs.
    static string Log(Action run)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { run(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    static void AssertNear(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.1f, $"expected {expected}, was {actual}");
}
