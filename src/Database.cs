/*
 * Holds the game's content tables as one singleton filled in the inspector: projectiles, ships,
 * tanks, enemies, guns, pickups, flags, commanders and missions. The ID and type lookups search a
 * list, log an error on a miss and return null. On a hit, an Init method fills any empty asset
 * reference from its path through UtilityFunctions.GetAsset and keeps it on the entry, so later
 * lookups reuse the loaded asset. Mission lookups take 1-based level numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using ZXing;
using WelbeVel;
using WelbeVel.Utility;

public class Database : Singleton<Database>
{
    /// <summary>
    /// Shell and HitEffect may be left empty and are then loaded from Path and HitEffectPath by
    /// InitProjectile.
    /// </summary>
    [System.Serializable]
    public class Projectile
    {
        public ProjectileType Type;
        public GameObject Shell;
        public GameObject HitEffect;
        public string Path = string.Empty;
        public string HitEffectPath = string.Empty;
    }

    /// <summary>
    /// Prefab and PlaceHolder are loaded from Path and PlaceholderPath by InitShip when left empty.
    /// </summary>
    [System.Serializable]
    public class Ship
    {
        public string ID;
        public GameObject Prefab;
        public GameObject PlaceHolder;
        public bool ShopItem;
        public FactionType FactionType;
        public string Path = string.Empty;
        public string PlaceholderPath = string.Empty;
    }

    [System.Serializable]
    public class Tank
    {
        public string ID;
        public GameObject Prefab;
        public bool ShopItem;
        public TankType TankType;
        public string Path = string.Empty;
    }

    [System.Serializable]
    public class Enemy
    {
        public TankType Type;
        public GameObject Prefab;
        public string Path = string.Empty;
    }

    [System.Serializable]
    public class Gun
    {
        public string ID;
        public GameObject Prefab;
        public string Path = string.Empty;
    }

    [System.Serializable]
    public class Pickup
    {
        public PickupType Type;
        public GameObject Prefab;
        public string Path = string.Empty;
    }

    /// <summary>
    /// Icon loads from Path and Texture from Path2 when they are left empty.
    /// </summary>
    [System.Serializable]
    public class Flag
    {
        public string ID;
        public Sprite Icon;
        public Texture Texture;
        public FlagCategory FlagCat;
        public string Path = string.Empty;
        public string Path2 = string.Empty;
    }

    /// <summary>
    /// Lookups use List.Find, so when two entries share an ID or type the first one in the list
    /// wins.
    /// </summary>
    public List<Projectile> Projectiles = new List<Projectile>();
    public List<Tank> Tanks = new List<Tank>();
    public List<Enemy> Enemies = new List<Enemy>();
    public List<Gun> Guns = new List<Gun>();
    public List<Pickup> Pickups = new List<Pickup>();
    public List<Flag> Flags = new List<Flag>();
    public List<CommanderDataObject> Commanders = new List<CommanderDataObject>();
    public List<MissionDataObject> Missions = new List<MissionDataObject>();
    public List<SpecialMissionDataObject> SpecialMissions = new List<SpecialMissionDataObject>();

    /// <summary>
    /// Level 1 returns Missions[0]; 0 or a negative level is clamped to index 0, while a level past
    /// the list's count throws.
    /// </summary>
    public MissionDataObject GetMission(int level)
    {
        return Missions[Mathf.Max(level - 1, 0)];
    }

    /// <summary>
    /// Same 1-based clamp as GetMission, applied to SpecialMissions.
    /// </summary>
    public SpecialMissionDataObject GetSpecialMission(int level)
    {
        return SpecialMissions[Mathf.Max(level - 1, 0)];
    }

    /// <summary>
    /// Matches on the asset's Unity object name; on a miss the error is logged and null is still
    /// returned, with no asset loading.
    /// </summary>
    public CommanderDataObject GetCommander(string Name)
    {
        CommanderDataObject commander = Commanders.Find(x => x.name == Name);
        if (commander == null)
        {
            Debug.LogError("Unable to find Commander!");
        }

        return commander;
    }

    public Gun GetGun(string ID)
    {
        // On a miss the error is logged and null is returned, as in the other lookups below.
        Gun gun = Guns.Find(x => x.ID == ID);
        if (gun == null)
        {
            Debug.LogError("Unable to find Gun!");
            return null;
        }

        InitGun(gun);
        return gun;
    }

    public Tank GetTank(string ID)
    {
        Tank Tank = Tanks.Find(x => x.ID == ID);
        if (Tank == null)
        {
            Debug.LogError("Unable to find Ship: " + ID);
            return null;
        }
        InitTank(Tank);
        return Tank;
    }
    /// <summary>
    /// Indexes Tanks directly, so an index outside the list throws before the null check, which
    /// only catches a null entry.
    /// </summary>
    public Tank GetTank(int index)
    {
        Tank Tank = Tanks[index];
        if (Tank == null)
        {
            Debug.LogError("Unable to find Ship!");
            return null;
        }
        InitTank(Tank);
        return Tank;
    }

    /// <summary>
    /// The tank prefab must carry a ShipObject whose ShipData is a PlayerShipData, or the access or
    /// cast throws.
    /// </summary>
    public PlayerShipData GetTankData(int index)
    {
        return (PlayerShipData)GetTank(index).Prefab.GetComponent<ShipObject>().ShipData;
    }

    public Enemy GetEnemy(TankType type)
    {
        Enemy enemy = Enemies.Find(x => x.Type == type);
        if (enemy == null)
        {
            Debug.LogError("Unable to find Enemy!");
            return null;
        }
        InitEnemy(enemy);
        return enemy;
    }

    public Projectile GetProjectile(ProjectileType type)
    {
        Projectile prog = Projectiles.Find(x => x.Type == type);
        if (prog == null)
        {
            Debug.LogError("Unable to find Projectile!");
            return null;
        }
        InitProjectile(prog);
        return prog;
    }

    public Pickup GetPickup(PickupType type)
    {
        Database.Pickup pickup = Pickups.Find(x => x.Type == type);
        if (pickup == null)
        {
            Debug.LogError("Unable to find Pickup!");
            return null;
        }
        InitPickup(pickup);
        return pickup;
    }

    public Flag GetFlag(string ID)
    {
        Flag flag = Flags.Find(x => x.ID == ID);
        if (flag == null)
        {
            Debug.LogError("Unable to find Flag!");
            return null;
        }

        InitFlag(flag);
        return flag;
    }

    /// <summary>
    /// Loads only when the reference is empty and a path is set, so an asset assigned in the
    /// inspector is kept and repeat lookups skip the load.
    /// </summary>
    private void InitGun(Gun obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
        {
            obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path);
        }
    }

    private void InitShip(Ship obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
        {
            obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path);
        }
        if (obj.PlaceHolder == null && !string.IsNullOrEmpty(obj.PlaceholderPath))
        {
            obj.PlaceHolder = UtilityFunctions.GetAsset<GameObject>(obj.PlaceholderPath);
        }
    }

    private void InitTank(Tank obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
        {
            obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path);
        }
    }

    private void InitEnemy(Enemy obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
        {
            obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path);              
        }
    }

    /// <summary>
    /// Shell and HitEffect load separately, so one can be filled while the other stays null.
    /// </summary>
    private void InitProjectile(Projectile obj)
    {
        if (obj.Shell == null && !string.IsNullOrEmpty(obj.Path))
        {
            obj.Shell = UtilityFunctions.GetAsset<GameObject>(obj.Path);
        }
        if (obj.HitEffect == null && !string.IsNullOrEmpty(obj.HitEffectPath))
        {
            obj.HitEffect = UtilityFunctions.GetAsset<GameObject>(obj.HitEffectPath);
        }
    }

    private void InitPickup(Pickup obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
        {
            obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path);
        }
    }

    /// <summary>
    /// The sprite load passes Path as both arguments, while the texture uses the single-argument
    /// form with Path2.
    /// </summary>
    private void InitFlag(Flag obj)
    {
        if (obj.Icon == null && !string.IsNullOrEmpty(obj.Path))
        {
            obj.Icon =UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);
        }

        if(obj.Texture == null && !string.IsNullOrEmpty(obj.Path2))
        {                
            obj.Texture = UtilityFunctions.GetAsset<Texture>(obj.Path2);
        }

    }
}
