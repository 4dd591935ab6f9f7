/*
 * Plays pooled copies of one effect prefab and keeps each played copy in a first-in, first-out
 * queue of containers. Instantiation must run first, because it builds the queue and fills the
 * pool, and Play, Pause and Stop use both without checks. Each Play pops an item, places and
 * starts its IEffect, and enqueues it. When an item raises OnReady, the oldest container is
 * dropped. IsPlaying looks only at the oldest queued effect, while CountAlive counts every live
 * one.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolableEffectHandler : WelbeVel.Effects.Impl.EffectHandlerBase
{
    [SerializeField]
    private WelbeVel.Pool.Impl.PoolBase _pool;
    [SerializeField]
    private PoolableEffect _prefab;
    [SerializeField]
    private int _capacity;
    [SerializeField]
    private bool _resizable;

    public override int ID { get { return _id; } }
    public override bool IsPlaying
    {
        get
        {
            bool isPlaying = false;

            if (_queue.Count > 0)
            {
                isPlaying = _queue.Peek().Effect.IsAlive;
            }

            return isPlaying;
        }
    }
    public override int CountAlive
    {
        get
        {
            int alive = 0;

            if (_queue != null)
            {
                foreach (Container container in _queue)
                {
                    if (container.Effect.IsAlive)
                    {
                        alive++;
                    }
                }

                return alive;
            }
            else
            {
                return alive;
            }
        }
    }

    /// <summary>
    /// Holds the oldest container at the head. It stays null until Instantiation runs, and
    /// CountAlive tolerates that by returning 0.
    /// </summary>
    private Queue<Container> _queue;
    private bool _isPlaying;
    
    public override void Instantiation(int id)
    {
        _id = id;

        _queue = new Queue<Container>();

        _pool.Instantiation(_prefab, _capacity, _resizable);

    }
    public override void Play()
    {
        Play(Vector3.zero, Quaternion.identity);
    }
    public override void Play(Vector3 position)
    {
        Play(position, Quaternion.identity);
    }
    /// <summary>
    /// Every effect already queued is sent Play again before the new copy starts.
    /// </summary>
    public override void Play(Vector3 position, Quaternion rotation)
    {
        // If there are other effects playing
        if (_queue.Count > 0)
        {

            foreach (Container item in _queue)
            {
                if (item.Effect != null)
                { 
                    item.Effect.Play();
                }
            }
        }

        Container container = new Container();

        // The handler is attached per item, and Effect_OnReady detaches it. An item whose
        // GameObject has no IEffect component is still queued, but it is never placed or started.
        container.PoolableItem = _pool.Pop(true);
        container.PoolableItem.OnReady += Effect_OnReady;
        container.Effect = container.PoolableItem.GameObject.GetComponent<WelbeVel.Effects.Api.IEffect>();
        if (container.Effect != null)
        {
            container.Effect.Transform.position = position;
            container.Effect.Transform.rotation = rotation;

            container.Effect.Play();
        }
        _queue.Enqueue(container);
    }
    public override void Pause()
    {
        // Pause all...
        foreach (Container item in _queue)
        {
            if (item.Effect != null)
            {
                item.Effect.Pause();
            }
        }
    }
    public override void Stop()
    {
        foreach (Container item in _queue)
        {
            if (item.Effect != null)
            {
                item.Effect.Stop();
            }
        }
    }

    // EVENTS

    private void Effect_OnReady()
    {
        // The event carries no sender, so the head of the queue, the oldest container, is the one
        // detached and removed.
        _queue.Peek().PoolableItem.OnReady -= Effect_OnReady;
        _queue.Dequeue();
    }

    #region Nested type: InternalClass

    public class Container
    {
        public WelbeVel.Effects.Api.IEffect Effect;
        public WelbeVel.Pool.Api.IPoolableItem PoolableItem;
    }
    #endregion
}
