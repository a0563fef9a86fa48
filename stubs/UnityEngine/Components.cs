// Stand-in for the Unity engine: art, sound and plain 2D physics components, with no drawing.
using System.Globalization;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TrailRenderer : Component
    {
        Material own;

        // Each renderer has a material of its own.
        public Material material
        {
            get { return own ?? (own = new Material()); }
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;

        public void Play()
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool isPlaying;

        // The speaker's stand-in: says which clip plays.
        public void Play()
        {
            isPlaying = true;
            Engine.Print("play " + (clip == null ? "nothing" : clip.name) + (pitch == 1 ? "" : " pitch " + pitch.ToString("0.00", CultureInfo.InvariantCulture)));
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;

        public void AddForce(Vector2 force)
        {
            velocity = new Vector2(velocity.x + force.x / mass * Engine.fixedStep, velocity.y + force.y / mass * Engine.fixedStep);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }
}
