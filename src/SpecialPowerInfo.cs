/*
 * Serializable pair of a special power type and a count, for lists set up in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class SpecialPowerInfo
{
    public SpecialType SpecialType;
    public int Ammount;
}
