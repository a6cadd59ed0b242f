// Stand-in for Unity's 2D rendering: Camera, SpriteRenderer and Sprite. Nothing is drawn; the host
// prints what they hold.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The camera of the first active object tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool enabled = true;
    }

    /// <summary>A blank placeholder image known by its name.</summary>
    public class Sprite : Object
    {
    }
}
