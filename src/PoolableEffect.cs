using System;
using UnityEngine;
using WelbeVel.Effects.Api;
using WelbeVel.Pool.Api;

/// <summary>
/// A pooled effect: Play starts its particle systems for Duration seconds (a pause holds the
/// time). When the time is up, or on the frame after Stop, it raises OnReady to go back to its
/// pool.
/// </summary>
public class PoolableEffect : MonoBehaviour, IEffect, IPoolableItem
{
    public float Duration = 1f;

    private float _timeLeft;
    private bool _isPaused;
    private bool _isStopped;

    public event Action OnReady;

    public GameObject GameObject { get { return gameObject; } }

    public Transform Transform { get { return transform; } }

    public bool IsAlive { get { return _timeLeft > 0f; } }

    public void Play()
    {
        _timeLeft = Duration;
        _isPaused = false;
        _isStopped = false;
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
        {
            particles.Play();
        }
    }

    public void Pause()
    {
        _isPaused = true;
    }

    /// <summary>
    /// OnReady waits for the next frame, so whoever stops a list of effects can go on through it.
    /// </summary>
    public void Stop()
    {
        if (IsAlive)
        {
            _timeLeft = 0f;
            _isStopped = true;
            StopParticles();
        }
    }

    void Update()
    {
        if (_isStopped)
        {
            _isStopped = false;
            Ready();
        }
        else if (IsAlive && !_isPaused)
        {
            _timeLeft -= Time.deltaTime;
            if (_timeLeft <= 0f)
            {
                StopParticles();
                Ready();
            }
        }
    }

    void StopParticles()
    {
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
        {
            particles.Stop();
        }
    }

    void Ready()
    {
        if (OnReady != null)
        {
            OnReady();
        }
    }
}
