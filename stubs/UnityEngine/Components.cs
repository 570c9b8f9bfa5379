// Stand-in for the Unity engine, not Unity itself: the components the game uses. Nothing is drawn,
// sounded or collided: sprites, materials and particle systems only hold their values.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.GetValueOrDefault(name);
    }

    public class Renderer : Behaviour
    {
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public string sortingLayerName;
        public int sortingOrder;
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// Mass is fixed at 1 here, whereas Unity's Rigidbody2D.mass can be set.
        /// </summary>
        readonly float mass = 1f;
        public float drag;
        public bool isKinematic;
        public bool freezeRotation;
        Vector2 force;

        /// <summary>A force acts over the next physics step; an impulse changes velocity at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                velocity += force / mass;
            else
                this.force += force;
        }

        internal void Step(float dt)
        {
            // No gravity is added here, unlike Unity, where a non-kinematic body also falls by its
            // gravityScale times the global gravity.
            if (!isKinematic)
            {
                velocity = (velocity + force / mass * dt) / (1f + drag * dt);
                transform.position += (Vector3)(velocity * dt);
            }
            force = Vector2.zero;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public class ParticleSystem : Component
    {
        public MainModule main;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public struct MainModule
        {
            public float duration;
            public MinMaxCurve startLifetime;
        }

        public struct MinMaxCurve
        {
            public float constantMax;
        }
    }

    public class RectTransform
    {
        public Vector2 anchoredPosition;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Image : Behaviour
    {
        public Color color;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
        public UnityEngine.RectTransform rectTransform = new UnityEngine.RectTransform();
    }
}
