using UnityEngine;

/// <summary>
/// Moves its object along Direction; a Fireable sets both when it fires a shell that has one.
/// </summary>
public interface IDirectionMover
{
    Vector3 Direction { get; set; }

    float Speed { get; set; }
}
