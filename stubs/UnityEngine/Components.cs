// Stand-in for the Unity components the scripts use: Camera (orthographic), SpriteRenderer, Sprite,
// Animator, AudioSource, AudioClip, Collider2D and CircleCollider2D. Nothing is drawn or heard: a
// played clip or a set trigger is said to the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float? fixedAspect;
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        // The camera tagged MainCamera.
        public static Camera main { get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); } }

        // Follows the screen and the viewport rect until a value is set.
        public float aspect
        {
            get { return fixedAspect ?? Screen.width * rect.width / (Screen.height * rect.height); }
            set { fixedAspect = value; }
        }

        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            float height = orthographicSize * 2, width = height * aspect;
            Vector3 p = transform.position;
            return new Vector3(p.x + (viewport.x - 0.5f) * width, p.y + (viewport.y - 0.5f) * height, p.z + viewport.z);
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds;

        public Sprite(string name, float width = 1, float height = 1)
        {
            this.name = name;
            bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool enabled = true;
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Engine.Say(gameObject.name + " animator: " + name);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool mute;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { Engine.Say("played " + clip.name); }
    }

    public class Collider2D : Behaviour
    {
    }

    // Radius in world units.
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }
}
