// Stand-in for UnityEngine's rendering, audio, particle and physics components (the Unity engine is not rebuilt here).
using System.Collections.Generic;

namespace UnityEngine
{
    // Nothing is drawn, played or simulated: these keep the values the scripts set.
    public class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged "MainCamera", else the first camera.
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>();
                foreach (Camera c in all)
                {
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return all.Length > 0 ? all[0] : null;
            }
        }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
        }

        public void SetFloat(string name, float value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetVector(string name, Vector4 value) => values[name] = value;

        // Host-side reader of what the scripts set.
        public Vector4 GetVector(string name) => values.TryGetValue(name, out object v) ? (Vector4)v : default;
    }

    public sealed class Shader : Object
    {
    }

    public class Texture : Object
    {
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        // Nothing is heard: every clip a source plays is kept here, in order, for a host to read.
        public static readonly List<AudioClip> Played = new List<AudioClip>();

        static AudioSource()
        {
            EngineHost.Resetting += Played.Clear;
        }

        public float pitch { get; set; } = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Played.Add(clip);
        }

        // Nothing plays, so there is nothing to stop.
        public void Stop()
        {
        }
    }

    public sealed class ParticleSystem : Component
    {
        private bool playing;

        public void Play() => playing = true;
        public void Stop() => playing = false;

        // Alive while playing; with children, while this or any system below it plays.
        public bool IsAlive(bool withChildren)
        {
            if (!withChildren)
            {
                return playing;
            }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
            {
                if (p.playing)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    // Made by a host that delivers OnCollisionEnter, as the physics engine would.
    public class Collision
    {
        public Collision(GameObject gameObject, params ContactPoint[] contacts)
        {
            this.gameObject = gameObject;
            this.contacts = contacts;
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => gameObject.GetComponentInParent<Rigidbody>();
        public ContactPoint[] contacts { get; }
    }

    public struct ContactPoint
    {
        public ContactPoint(Vector3 point)
        {
            this.point = point;
        }

        public Vector3 point { get; }
    }

    public enum ForceMode
    {
        Acceleration,
        VelocityChange
    }

    // A body of mass 1 whose forces change its velocity at once; nothing moves it.
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }

        public void AddRelativeForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic)
            {
                Vector3 world = transform.rotation * force;
                velocity += mode == ForceMode.Acceleration ? world * Time.deltaTime : world;
            }
        }

        // A push away from the blast that fades to nothing at radius (a radius of 0 reaches everywhere).
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (isKinematic || (explosionRadius > 0f && distance > explosionRadius))
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            velocity += away.normalized * (explosionForce * falloff * Time.deltaTime);
        }
    }

    public static class Physics
    {
        // Enabled colliders of active objects whose position lies within radius and whose layer is in the mask.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var hits = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0
                    && (c.transform.position - position).sqrMagnitude <= radius * radius)
                {
                    hits.Add(c);
                }
            }
            return hits.ToArray();
        }
    }

    public class AnimationCurve
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
