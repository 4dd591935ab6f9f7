using UnityEngine;

/// <summary>
/// One commander: rank, portraits, the boosts shown in the commander menu and the price of a
/// Locked one (a commander not Locked is owned from the start).
/// </summary>
public class CommanderDataObject : ScriptableObject
{
    public string Name;
    public int Rank;
    public Sprite Avatar;
    public Sprite AvatarBW;

    [Header("Boosts")]
    public float PrimaryGun;
    public float AutomaticGun;
    public float Armor;
    public float Speed;

    [Header("Price")]
    public bool Locked;
    public int SoftCurrency;
    public int HardCurrency;
}
