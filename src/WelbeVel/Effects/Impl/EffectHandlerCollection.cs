/*
 * Routes every call by id through Get, which looks the handler up and logs a miss only when
 * debugging. The play, pause and stop calls then skip a missing handler, while CountAlive and
 * IsPlaying answer 0 and false. Instantiation clears the map, so calling it after Add drops the
 * handlers already added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Effects.Impl
{
    /// <summary>
    /// The effect handlers of an object by id. An id with no handler plays nothing, counts zero and
    /// is logged when debugging.
    /// </summary>
    public class EffectHandlerCollection : MonoBehaviour
    {
        protected Dictionary<int, EffectHandlerBase> _handlers = new Dictionary<int, EffectHandlerBase>();
        /// <summary>
        /// Read by Get on every lookup and set only through Instantiation.
        /// </summary>
        protected bool _isDebugging;

        /// <summary>
        /// Starts over with no handlers.
        /// </summary>
        public void Instantiation(bool isDebugging)
        {
            _isDebugging = isDebugging;
            _handlers.Clear();
        }

        /// <summary>
        /// A handler added under an id already taken replaces the one there.
        /// </summary>
        public void Add(int id, EffectHandlerBase effectHandler)
        {
            // Indexer assignment, unlike Dictionary.Add, does not throw on a duplicate id.
            _handlers[id] = effectHandler;
        }

        public int CountAlive(int id)
        {
            EffectHandlerBase handler = Get(id);
            return handler != null ? handler.CountAlive : 0;
        }

        public bool IsPlaying(int id)
        {
            EffectHandlerBase handler = Get(id);
            return handler != null && handler.IsPlaying;
        }

        public void Play(int id)
        {
            EffectHandlerBase handler = Get(id);
            if (handler)
            {
                handler.Play();
            }
        }

        public void Play(int id, Vector3 position)
        {
            EffectHandlerBase handler = Get(id);
            if (handler)
            {
                handler.Play(position);
            }
        }

        public void Play(int id, Vector3 position, Quaternion rotation)
        {
            EffectHandlerBase handler = Get(id);
            if (handler)
            {
                handler.Play(position, rotation);
            }
        }

        public void Pause(int id)
        {
            EffectHandlerBase handler = Get(id);
            if (handler)
            {
                handler.Pause();
            }
        }

        public void Stop(int id)
        {
            EffectHandlerBase handler = Get(id);
            if (handler)
            {
                handler.Stop();
            }
        }

        protected EffectHandlerBase Get(int id)
        {
            EffectHandlerBase handler;
            // TryGetValue leaves handler null on a miss, so an unknown id throws no exception.
            _handlers.TryGetValue(id, out handler);
            // Unity's null check also treats a handler destroyed while still in the map as
            // missing, so it is logged too; it is still returned, and the callers' checks skip it.
            if (handler == null && _isDebugging)
            {
                Debug.Log($"<color=blue>{this}</color> - <b>no effect handler with id {id}</b>");
            }
            return handler;
        }
    }
}
