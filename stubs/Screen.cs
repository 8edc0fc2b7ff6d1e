// Stand-in for Unity, which can't run here: the camera, renderers and UI as plain holders (nothing is drawn),
// scenes, the object pool, Cinemachine's virtual camera and TextMesh Pro's text.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Camera : Component
    {
        internal const float Width = 1600, Height = 900;

        public float orthographicSize = 5;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>
        /// The screen is fixed at 1600 by 900 here, where Unity uses the real screen size.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position +
            new Vector3((position.x - Width / 2) * orthographicSize * 2 / Height, (position.y - Height / 2) * orthographicSize * 2 / Height, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var offset = (position - transform.position) * (Height / 2 / orthographicSize);
            return new Vector3(offset.x + Width / 2, offset.y + Height / 2, position.z - transform.position.z);
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, float> parameters = new();

        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public class TrailRenderer : Component
    {
        public string sortingLayerName;
        public int sortingOrder;

        public void Clear()
        {
        }
    }

    public class Canvas : Component
    {
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored here, the screen point is used as a world point, and the
            // result is always true. Unity maps the point through the camera and returns false
            // when it misses the rectangle's plane.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick { get; } = new();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}

namespace UnityEngine.UIElements
{
    // Nothing of it is called; HealthController's using line needs the namespace.
    internal class Namespace
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        internal bool pointerOverUI;

        public static EventSystem current { get; } = new();

        public bool IsPointerOverGameObject() => pointerOverUI;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new() { name = Host.scenes[Host.activeScene].name, buildIndex = Host.activeScene };

        public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;

        public static void LoadScene(string sceneName) => LoadScene(Array.FindIndex(Host.scenes, s => s.name == sceneName));
    }
}

namespace UnityEngine.Pool
{
    public class ObjectPool<T> where T : class
    {
        private readonly Stack<T> released = new();
        private readonly Func<T> create;
        private readonly Action<T> onGet, onRelease, onDestroy;
        private readonly bool collectionCheck;
        private readonly int maxSize;

        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet, Action<T> actionOnRelease, Action<T> actionOnDestroy, bool collectionCheck, int defaultCapacity, int maxSize)
        {
            (create, onGet, onRelease, onDestroy, this.collectionCheck, this.maxSize) = (createFunc, actionOnGet, actionOnRelease, actionOnDestroy, collectionCheck, maxSize);
        }

        public T Get()
        {
            var item = released.Count > 0 ? released.Pop() : create();
            onGet(item);
            return item;
        }

        public void Release(T item)
        {
            if (collectionCheck && released.Contains(item))
                throw new InvalidOperationException("Trying to release an object that has already been released to the pool.");
            onRelease(item);
            if (released.Count < maxSize)
                released.Push(item);
            else
                onDestroy(item);
        }
    }
}

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : UnityEngine.Component
    {
        public LensSettings m_Lens;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
