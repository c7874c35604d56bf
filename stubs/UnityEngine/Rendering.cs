// Stand-in for what Unity draws with: Camera, Canvas, Sprite, SpriteRenderer, Material and the UI
// Image. Nothing is drawn; they hold the values the scripts set and read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main { get { return Host.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }

        /// <summary>Orthographic: the screen's centre is the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / pixelHeight;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - pixelWidth / 2f) * unitsPerPixel, p.y + (position.y - pixelHeight / 2f) * unitsPerPixel, position.z + p.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public sealed class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public float GetFloat(string name) { return floats.TryGetValue(name, out float value) ? value : 0; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>AI.cs imports this namespace and uses nothing of it; this type lets the import resolve.</summary>
    public interface ILocalUser
    {
    }
}
