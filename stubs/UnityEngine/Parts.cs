// Stand-in for the Unity engine: 2D triggers, sound, cameras, sprites, UI and pointer events.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's 2D triggers, audio, camera, canvas and pointer-event types with much less
    /// behaviour. Only BoxCollider2D overlaps are tested and only OnTriggerEnter2D is sent, with no
    /// exit or stay message and no Rigidbody2D or isTrigger condition, unlike Unity. Canvas,
    /// CanvasGroup, Image and TrailRenderer only hold their fields and draw nothing.
    /// </summary>
    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public static class Physics2D
    {
        private static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((System.Math.Min(layer1, layer2), System.Math.Max(layer1, layer2)));
        }

        // Sends OnTriggerEnter2D to both objects of each pair whose boxes began to overlap.
        internal static void Step()
        {
            List<BoxCollider2D> boxes = new List<BoxCollider2D>();
            foreach (GameObject go in Engine.objects)
            {
                // Only the first BoxCollider2D on each object takes part, where Unity tests every
                // collider.
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                if (box != null && box.enabled && go.activeInHierarchy)
                {
                    boxes.Add(box);
                }
            }
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            List<(BoxCollider2D, BoxCollider2D)> entered = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    int la = boxes[i].gameObject.layer;
                    int lb = boxes[j].gameObject.layer;
                    if (!ignored.Contains((System.Math.Min(la, lb), System.Math.Max(la, lb))) && Overlap(boxes[i], boxes[j]))
                    {
                        now.Add((boxes[i], boxes[j]));
                        if (!touching.Contains((boxes[i], boxes[j])))
                        {
                            entered.Add((boxes[i], boxes[j]));
                        }
                    }
                }
            }
            touching = now;
            foreach ((BoxCollider2D a, BoxCollider2D b) in entered)
            {
                Enter(a.gameObject, b);
                Enter(b.gameObject, a);
            }
        }

        private static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position;
            Vector3 pb = b.transform.position;
            Vector3 sa = a.transform.localScale;
            Vector3 sb = b.transform.localScale;
            // Boxes ignore rotation and collider offset and use the object's own localScale, not
            // its world scale, unlike Unity.
            return Mathf.Abs(pa.x - pb.x) * 2 < a.size.x * sa.x + b.size.x * sb.x
                && Mathf.Abs(pa.y - pb.y) * 2 < a.size.y * sa.y + b.size.y * sb.y;
        }

        private static void Enter(GameObject go, Collider2D other)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.enabled)
                {
                    b.Send("OnTriggerEnter2D", other);
                }
            }
        }
    }

    public class AudioClip : Object
    {
    }

    // Sound is a device: playing prints a line; a clip that does not loop is over by the next frame.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        private bool playing;
        private int playedFrame;

        public bool isPlaying
        {
            get { return playing && (loop || playedFrame == Engine.frame); }
        }

        public void Play()
        {
            if (clip != null)
            {
                Debug.Log("[sound] " + clip.name + (loop ? " (loop)" : ""));
            }
            playing = true;
            playedFrame = Engine.frame;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                Debug.Log("[sound] " + clip.name + " paused");
            }
            playing = false;
        }
    }

    public class Camera : Behaviour
    {
        // Screen and world units are the same here.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class Sprite : Object
    {
    }

    public class TrailRenderer : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public Vector2 position;
        public RaycastResult pointerCurrentRaycast;
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
