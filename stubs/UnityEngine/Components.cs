// Stand-in for the Unity engine (not rebuilt here): the built-in components and assets the scripts use.
// Nothing is drawn: the speaker prints "[sound] <clip>" for each sound it plays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        static Camera found;

        public static Camera main
        {
            get
            {
                // Unity returns the first enabled camera tagged MainCamera; this stub checks no
                // tag, takes the first Camera on an active object, oldest first, and keeps it
                // until that object is no longer active.
                if (found == null || !found.gameObject.activeInHierarchy)
                {
                    found = PlayerLoop.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);
                }
                return found;
            }
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Sprite : Object
    {
    }

    public class BoxCollider2D : Component
    {
        public Vector2 offset;
    }

    public class Texture2D : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>Only the renderer reads textures, and nothing is drawn here.</summary>
        public void SetTexture(string name, Texture2D value)
        {
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float f) ? f : 0;
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute && clip != null)
            {
                Console.WriteLine("[sound] " + clip.name);
            }
        }
    }

    public class AsyncOperation
    {
        internal Func<bool> done;

        public bool isDone
        {
            get { return done(); }
        }
    }
}
