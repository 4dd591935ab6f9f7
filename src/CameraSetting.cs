/*
 * Holds serializable camera offsets, tween duration and DOTween easing.
 */
using System;
using UnityEngine;
using DG.Tweening;

[Serializable]
public class CameraSetting
{
    public float Offset;
    public float DurationOffset;
    public Ease Ease;
    public Vector3 RotationOffset ;
    public Vector3 PositionOffset;
}
