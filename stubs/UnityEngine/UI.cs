// Stand-in for the Unity engine's UI (UnityEngine.UI), UnityEvent (UnityEngine.Events) and video
// player (UnityEngine.Video). Nothing is drawn: the controls hold their text, colours and images.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A UnityEvent with the persistent listeners a scene sets (target and method name) and runtime ones.</summary>
    public class UnityEvent
    {
        readonly List<(Object target, string method)> persistent = new List<(Object, string)>();
        readonly List<UnityAction> listeners = new List<UnityAction>();

        /// <summary>What a scene's inspector sets: call `method` on `target` when the event is invoked.</summary>
        public void AddPersistentListener(Object target, string method) => persistent.Add((target, method));
        public int GetPersistentEventCount() => persistent.Count;
        public Object GetPersistentTarget(int index) => persistent[index].target;
        public string GetPersistentMethodName(int index) => persistent[index].method;
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var (target, method) in persistent.ToList())
            {
                if (!target) continue;
                var m = target.GetType().GetMethod(method, Type.EmptyTypes);
                if (m == null) throw new MissingMethodException(target.GetType().Name, method);
                m.Invoke(target, null);
            }
            foreach (var l in listeners.ToList()) l();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// Sets the alpha at once, ignoring duration and ignoreTimeScale, whereas Unity fades the
        /// canvas renderer's alpha over the duration and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
        public int fontSize { get; set; } = 14;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        /// <summary>
        /// Shares sprite, so setting it replaces sprite; in Unity the override is held apart and
        /// sprite shows again once it is cleared.
        /// </summary>
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        float _fillAmount = 1f;
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
        public Type type { get; set; }
        public bool preserveAspect { get; set; }
        public bool fillClockwise { get; set; } = true;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Texture mainTexture => texture;
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>What a person's tap on the button does.</summary>
        public void Press() { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
    }

    public class InputField : Selectable
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
        public Graphic placeholder { get; set; }
        public Text textComponent { get; set; }
    }

    public class Mask : Behaviour
    {
        public bool showMaskGraphic { get; set; } = true;
    }

    public class CanvasScaler : Behaviour { }
}

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public int targetDisplay { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; set; } = 10;
    }

    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }

    /// <summary>Plays nothing: Prepare completes on the next frame, and a playing clip's time advances to its end.</summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        bool preparing;
        public VideoClip clip { get; set; }
        public string url { get; set; }
        public RenderTexture targetTexture { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; }
        public bool waitForFirstFrame { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public double time { get; set; }
        public Texture texture => targetTexture;

        public void Prepare() { if (clip != null || url != null) preparing = true; }
        public void Play() { if (!isPrepared) Prepare(); isPlaying = true; }
        public void Pause() => isPlaying = false;
        public void Stop() { isPlaying = false; isPrepared = false; time = 0; }

        void Update()
        {
            if (preparing) { preparing = false; isPrepared = true; prepareCompleted?.Invoke(this); }
            if (!isPlaying || !isPrepared) return;
            time += Time.deltaTime;
            // A player with only a url ends after a fixed 10 seconds, whereas Unity uses the
            // media's real length.
            double length = clip != null ? clip.length : 10;
            if (time >= length)
            {
                loopPointReached?.Invoke(this);
                if (isLooping) time -= length; else { isPlaying = false; time = 0; }
            }
        }
    }
}
