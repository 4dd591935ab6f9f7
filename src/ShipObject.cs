using UnityEngine;

/// <summary>
/// Put on a ship prefab, so the ship's data can be read from the prefab.
/// </summary>
public class ShipObject : MonoBehaviour
{
    public ScriptableObject ShipData;
}
