// Stand-in for Unity's built-in components and assets: Rigidbody, Collider, Camera, Material,
// Shader, renderers, ParticleSystem, audio, UI Text and Image, and the editor attributes.
// There is no renderer and no audio device: drawing and playing do nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    /// <summary>Moves its object by its velocity each frame (no gravity) and turns it by its angular velocity.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;
        public bool useGravity = true;

        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += transform.rotation * torque * Time.deltaTime;
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }

    /// <summary>The box of its object's world position and scale.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class Camera : Component
    {
        public Rect rect = new Rect(Vector2.zero, new Vector2(1, 1));
        public int pixelWidth { get { return 1920; } }
        public int pixelHeight { get { return 1080; } }

        /// <summary>Perspective projection with a 60 degree vertical field of view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = pixelHeight / 2 / (float)Math.Tan(30 * Mathf.Deg2Rad);
            return new Vector3(pixelWidth / 2 + p.x / p.z * f, pixelHeight / 2 + p.y / p.z * f, p.z);
        }
    }

    public class Shader : Object
    {
        static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>Stand-in: a shader the host makes, found afterwards by Find.</summary>
        public Shader(string name)
        {
            this.name = name;
            shaders[name] = this;
        }

        public static Shader Find(string name) { return shaders.TryGetValue(name, out Shader s) ? s : null; }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, Color> colors = new Dictionary<int, Color>();

        public Material(Shader shader) { this.shader = shader; name = shader.name; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<int, float>(source.floats);
            colors = new Dictionary<int, Color>(source.colors);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(Shader.PropertyToID(name), out float v) ? v : 0; }
        public void SetColor(string name, Color value) { colors[Shader.PropertyToID(name)] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(Shader.PropertyToID(name), out Color c) ? c : Color.white; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        [NonSerialized] bool ownMaterial;

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public float startSpeed;

        public MainModule main { get { return new MainModule { system = this }; } }

        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxCurve startSpeed { get { return system.startSpeed; } set { system.startSpeed = value.constant; } }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve { constant = constant }; }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>Stand-in: a silent clip of that length.</summary>
        public AudioClip(float length) { this.length = length; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public void Play() { }
    }

    public class Sprite : Object { }

    public class RenderTexture : Object { }

    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
    }

    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class ExecuteInEditMode : Attribute { }
    public class HideInInspector : Attribute { }
    public class SpaceAttribute : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>The namespace the wheel example imports; it calls none of its members.</summary>
    public static class Assert { }
}
