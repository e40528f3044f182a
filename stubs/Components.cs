// Stand-in for the Unity engine, not its code: the 2D physics, sprites, sound, UI and text
// components that the game's scripts call. No art: a sprite is a named blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius => radius * Math.Abs(transform.lossyScale.x);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        /// <summary>
        /// With no hit the collider is null and this throws, unlike Unity, where transform is then
        /// null.
        /// </summary>
        public Transform transform => collider.transform;
    }

    public struct LayerMask
    {
        static readonly string[] layers = { "Default", "Star" };
        public int value;

        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);

        public static LayerMask GetMask(params string[] layerNames)
        {
            LayerMask mask = new LayerMask();
            foreach(string layerName in layerNames)
            {
                mask.value |= 1 << NameToLayer(layerName);
            }
            return mask;
        }
    }

    public static class Physics2D
    {
        // The nearest circle on those layers that a circle moved from origin along direction meets.
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, LayerMask layerMask)
        {
            RaycastHit2D hit = new RaycastHit2D();
            Vector2 d = direction.normalized;
            foreach(CircleCollider2D c in Engine.Live<CircleCollider2D>())
            {
                Vector3 m = (Vector3)origin - c.transform.position;
                float reach = radius + c.worldRadius, b = m.x * d.x + m.y * d.y, e = m.x * m.x + m.y * m.y - reach * reach;
                if((layerMask.value & 1 << c.gameObject.layer) == 0 || b * b < e || (e > 0 && b > 0))
                {
                    continue;
                }
                float along = Math.Max(0, -b - MathF.Sqrt(b * b - e));
                if(along <= distance)
                {
                    distance = along;
                    hit.collider = c;
                }
            }
            return hit;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class AudioClip : Object
    {
    }

    // Play prints what plays: the only way to hear it here.
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("♪ " + name);
        }

        public void Stop()
        {
            if(isPlaying)
            {
                Debug.Log("♪ " + name + " stops");
            }
            isPlaying = false;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // Any name is stored and true is returned, unlike Unity, which returns false for a
            // parameter the mixer does not expose.
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// A plain field: setting it neither clamps the value nor fires onValueChanged, as Unity's
        /// Slider.value does.
        /// </summary>
        public float value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
