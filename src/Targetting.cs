using UnityEngine;
using WelbeVel;

/// <summary>
/// The player's aiming; CameraZoom tells it which zoom mode the view is in. The guns aim where the
/// camera looks, Range ahead of it; with auto-aim on (the settings' toggle, Account.AutoAim) they
/// aim at the nearest live enemy in front of the player instead, when there is one.
/// </summary>
public class Targetting : MonoBehaviour
{
    public CameraZoom.ZoomType zoomType;
    public float Range = 750f;

    public Vector3 AimPoint()
    {
        Transform view = Camera.main.transform;
        return view.position + view.forward * Range;
    }

    /// <summary>
    /// The enemy (tagged "Enemy", with Health) that auto-aim locks on to, or null.
    /// </summary>
    public Transform Target()
    {
        Transform target = null;
        if (Singleton<Account>.Instance.AutoAim)
        {
            float nearest = float.MaxValue;
            foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                Vector3 offset = enemy.transform.position - transform.position;
                Health health = enemy.GetComponent<Health>();
                if (health && health.IsAlive() && Vector3.Dot(offset, transform.forward) > 0 && offset.sqrMagnitude < nearest)
                {
                    nearest = offset.sqrMagnitude;
                    target = enemy.transform;
                }
            }
        }
        return target;
    }
}
