// Stand-in for the Unity engine (not Unity's code): the built-in components and assets the scripts use.
// Nothing is drawn: sprites, colours, materials and animator parameters are only kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class RenderTexture : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Always true in this stub, while Unity reports whether the shader runs on the current
        /// hardware.
        /// </summary>
        public bool isSupported { get { return true; } }
    }

    public class Material : Object
    {
        public Shader shader = new Shader();
        Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { name = source.name; shader = source.shader; properties = new Dictionary<string, object>(source.properties); }
        public void SetVector(string property, Vector4 value) { properties[property] = value; }
        public void SetInt(string property, int value) { properties[property] = value; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Does nothing here, while Unity draws source into destination through the material.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture destination, Material material) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go == null ? null : go.GetComponent<Camera>(); }
        }

        // The stand-in's screen is laid out in world units.
        public Vector3 ScreenToWorldPoint(Vector3 position) { return new Vector3(position.x, position.y, 0); }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size = Vector2.one;

        public bool OverlapPoint(Vector2 point)
        {
            Vector3 p = transform.position, s = transform.localScale;
            // Ignores rotation and has no collider offset, both of which Unity's check takes into
            // account.
            return Math.Abs(point.x - p.x) <= size.x * Math.Abs(s.x) / 2 && Math.Abs(point.y - p.y) <= size.y * Math.Abs(s.y) / 2;
        }
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
    }

    // Stands in for the speaker: each clip played writes a line with its volume.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public void Play() { Console.WriteLine("[sound] " + clip + (loop ? " (looping)" : "") + " at volume " + volume.ToString("0.00")); }
        public void PlayOneShot(AudioClip c, float volumeScale) { Console.WriteLine("[sound] " + c + " at volume " + (volume * volumeScale).ToString("0.00")); }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
}
