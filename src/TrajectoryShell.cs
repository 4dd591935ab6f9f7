/*
 * Flies a projectile in an arc with DOTween. X and Z ease out to the target over a time
 * proportional to distance, while a separate Y tween shaped by an animation curve sets the height.
 * The Y tween's update turns the shell along its frame-to-frame motion, and its completion
 * destroys the shell.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class TrajectoryShell : Projectile
{
    public AnimationCurve TrajectoryCurve;
    public AnimationCurve CloseDistanceTrajectory; // curve used when target is close

    float angle;
    Rigidbody rbody;
    Vector3 _target;
    float duration;

    float targetY;
    float startY;
    Tween trajTween;
    Vector3 step;
    Vector3 lastPos;

    protected override void Awake()
    {
        base.Awake();

        rbody = GetComponent<Rigidbody>();
    }

    public override void SetProjectile(Transform start, Vector3 target, float dam, bool useDamageRadius, Action<Vector3> onHitCallback = null)
    {
        base.SetProjectile(start, target, dam, useDamageRadius, onHitCallback);

        _target = target;

        float dist = Vector3.Distance(transform.position, target);

        // Duration is distance over 300, so a 600-unit shot takes 2 seconds.
        duration = dist / 300f;
        // Targets more than 400 units away use TrajectoryCurve; closer ones use
        // CloseDistanceTrajectory.
        AnimationCurve curve = dist > 400 ? TrajectoryCurve : CloseDistanceTrajectory;

        // Apex height is the distance over 8, kept between 20 and 80: 100 units gives 20,
        // 400 gives 50, 1000 gives 80.
        float heightMultiplier = Mathf.Clamp(dist / 8, 20, 80);

        targetY = target.y + heightMultiplier;

        step = ((target - transform.position).normalized) * duration;

        transform.DOMoveX(target.x, duration).SetEase(Ease.OutCubic);

        transform.DOMoveZ(target.z, duration).SetEase(Ease.OutCubic);

        startY = transform.position.y;

        lastPos = transform.position;

        // Only this Y tween is kept and drives rotation and destruction. The X and Z tweens share
        // its duration, so all three finish together.
        trajTween = transform.DOMoveY(targetY, duration).SetEase(curve).OnUpdate(TrajectoryUpdate).OnComplete(OnComplete);

    }

    void TrajectoryUpdate()
    {
        float t = trajTween.Elapsed(true) / duration;

        Vector3 dir = transform.position - lastPos;
        // Looking along -dir points the shell's forward axis opposite to its motion since the last
        // update.
        transform.rotation = Quaternion.LookRotation(-dir);
        lastPos = transform.position;
    }

    void OnComplete()
    {
        SelfDestruct();
    }
}
