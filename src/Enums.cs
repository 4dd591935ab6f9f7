// Enums of the game. Where scripts cast ints to these types the order is the one they count on:
// DifficultyType follows the difficulty index (0, 1, 2 = normal, hard, veteran).

public enum ConditionType
{
    DestroyTargets,
    ReachDestination,
    ProtectTargets,
    TimeLimit,
    EnableGameObjects,
    SubscribeToGlobal
}

/// <summary>
/// Camera rotation input; ControlPicker steps through the values from 0.
/// </summary>
public enum ControlType
{
    Tilt,
    Touch
}

public enum ThrottleType
{
    Paddels,
    Joystick
}

public enum CurrencyType
{
    SoftCurrency,
    HardCurrency
}

public enum DifficultyType
{
    Normal,
    Hard,
    Veteran
}

public enum SpecialType
{
    Repair,
    Flamethrower,
    Airstrike,
    Torpedo,
    Missile
}

public enum PickupType
{
    Airstrike,
    Repair,
    Torpedo,
    Flamethrower,
    Cash,
    Gold,
    DamageIncrease,
    Speed,
    Missile
}

// Used only as field and parameter types; no script names a value.
public enum FactionType
{
}

public enum FlagCategory
{
}

public enum ProjectileType
{
}

public enum TankType
{
}

// The ship stats the garage upgrades, the same four a commander boosts; ShipStats keeps one
// level per value.
public enum UpgradeSlotType
{
    PrimaryGun,
    AutomaticGun,
    Armor,
    Speed
}
