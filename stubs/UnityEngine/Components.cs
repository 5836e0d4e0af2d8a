// Stand-in for Unity's camera, 2D physics, sprites and sound (the engine, its renderer, physics and
// sound device are not on these machines): only what the scripts read and call.
namespace UnityEngine
{
    public class Camera : Component
    {
        public float orthographicSize = 5f;
        public int pixelWidth;
        public int pixelHeight;

        /// <summary>The first live camera.</summary>
        public static Camera main
        {
            get
            {
                var cameras = FindObjectsOfType<Camera>();
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        /// <summary>The camera that is drawing, during its draw.</summary>
        public static Camera current { get; internal set; }

        /// <summary>Orthographic: (0,0) is the bottom-left and (1,1) the top-right of the view.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * pixelWidth / pixelHeight;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x * 2f - 1f) * halfWidth, centre.y + (position.y * 2f - 1f) * halfHeight, centre.z + position.z);
        }
    }

    /// <summary>Mass 1, no gravity and no collisions: forces change a velocity that each fixed step moves it by.</summary>
    public class Rigidbody2D : Component
    {
        Vector2 velocity;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void MovePosition(Vector2 target)
        {
            position = target;
        }

        public void AddForce(Vector2 force)
        {
            velocity += force * Time.fixedDeltaTime;
        }

        internal void Simulate()
        {
            position += velocity * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Sprite : Object
    {
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;
    }

    public class AudioClip : Object
    {
    }

    /// <summary>The sound device's stand-in: it writes the clip's name to the console.</summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            System.Console.WriteLine("sound: " + clip?.name);
        }
    }
}
