using UnityEngine;

/// <summary>
/// A barrel of a Fireable: its shells leave from here, and after a shot it reloads for ReloadTime
/// seconds.
/// </summary>
public class Gun : MonoBehaviour
{
    public float ReloadTime = 2f;

    private float _loadedAt;

    public bool IsLoaded
    {
        get { return Time.time >= _loadedAt; }
    }

    public void Reload()
    {
        _loadedAt = Time.time + ReloadTime;
    }
}
