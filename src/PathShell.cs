/*
 * An arcing projectile that flies along an authored DOTween path, scaled to the distance of each
 * shot. SetBaseValues records the authored path's length, height and duration. DoPath then
 * stretches the waypoints toward the target and starts a tween, which SelfDestruct kills.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class PathShell : Projectile
{
    public DOTweenPath Path;
    public float baseDuration;
    public float baseDistance;
    public float baseHeight;

    Tween pathTween;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void SetProjectile(Transform start, Vector3 target, float dam, bool useDamageRadius, Action<Vector3> onHitCallback = null)
    {
        base.SetProjectile(start, target, dam, useDamageRadius, onHitCallback);
        DoPath(start.position, target);
    }

    public void DoPath(Vector3 start, Vector3 target)
    {
        // One point for each of Path's waypoints.
        var wps = new Vector3[Path.wps.Count];
        PathType type = PathType.CatmullRom;
        PathMode mode = PathMode.Full3D;
        int resol = 2;
        // This is the ratio of the horizontal shot distance to the authored distance, and
        // baseDistance must be nonzero. For example, a baseDistance of 10 and a target 20 away
        // gives 2.
        float fDistancemultiplyer = Vector3.Distance(new Vector3(target.x, 0, target.z), new Vector3(start.x, 0, start.z)) / baseDistance;

        for (int i = 0; i < Path.wps.Count; i++)
        {
            Vector3 wp = Path.wps[i];

            //How much higher than the base height is the WP
            float yDif = wp.y - baseHeight;

            Vector3 direction = new Vector3(target.x - start.x, 0, target.z - start.z).normalized;

            // Because baseDistance * forwardMultiplier equals wp.x, each point lands wp.x *
            // multiplier along the flat direction, and the waypoint's z is ignored. With a
            // multiplier of 2, wp (5, baseHeight + 3) maps to 10 units ahead and 6 above
            // baseHeight, measured from baseHeight rather than start.y.
            float forwardMultiplier = wp.x / baseDistance;

            wps[i] = new Vector3
                (start.x + direction.x * baseDistance * fDistancemultiplyer * forwardMultiplier,
                baseHeight + (yDif * fDistancemultiplyer),
                start.z + direction.z * baseDistance * fDistancemultiplyer * forwardMultiplier);
        }

        // Duration scales by the same ratio, so a shot twice as far takes twice as long. SetLookAt
        // turns the shell toward a point slightly ahead on the path.
        float dur = baseDuration * fDistancemultiplyer;
        pathTween = transform.DOPath(wps, dur, type, mode, resol).SetLookAt(0.1f, null);
    }

    public void SetTarget(Vector3 start, Vector3 target)
    {
        float fDistancemultiplyer = Vector3.Distance(new Vector3(target.x, 0, target.z), new Vector3(start.x, 0, start.z)) / baseDistance;

        for (int i = 0; i < Path.wps.Count; i++)
        {
            Vector3 wp = Path.wps[i];

            //How much higher than the base height is the WP
            float yDif = wp.y - baseHeight;

            Vector3 direction = new Vector3(target.x - start.x, 0, target.z - start.z).normalized;

            float forwardMultiplier = wp.x / baseDistance;




            // Unlike DoPath, this overwrites Path.wps in place and plays the DOTweenPath itself,
            // so a later call scales these points rather than the authored ones.
            Path.wps[i] = new Vector3
                (start.x + direction.x * baseDistance * fDistancemultiplyer * forwardMultiplier,
                baseHeight + (yDif * fDistancemultiplyer),             
                start.z + direction.z * baseDistance * fDistancemultiplyer * forwardMultiplier);

            Debug.Log(Path.wps[i]);
        }

        Path.duration = baseDuration * fDistancemultiplyer;
        Path.DOPlay();
    }

    public void SetBaseValues()
    {
        baseDuration = Path.duration;
        // This takes the last waypoint's x as the authored distance, so the authored path is
        // expected to run along x.
        Vector3 wp = Path.wps[Path.wps.Count - 1];

        baseDistance = wp.x;

        Vector3 pos = Path.transform.position;
        baseHeight = pos.y;
    }

    protected override void SelfDestruct()
    {
        base.SelfDestruct();
        if (pathTween != null)
            pathTween.Kill();
    }
}
