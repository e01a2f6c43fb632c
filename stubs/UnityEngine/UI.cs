// Stand-in for Unity UI (UnityEngine.UI), UnityEngine.Events, UnityEngine.EventSystems and
// UnityEngine.SceneManagement: the members the game uses.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> m_Listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_Listeners.Add(call);
        public void Invoke()
        {
            foreach (UnityAction a in m_Listeners.ToArray())
            {
                try { a(); }
                catch (Exception e) { Messages.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        /// <summary>
        /// Only logs the scene name and mode, unlike Unity, which actually loads the scene.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Debug.Log("LoadScene: " + sceneName + " (" + mode + ")");
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
        public float alphaHitTestMinimumThreshold { get; set; }
        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.textureRect.width, sprite.textureRect.height);
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public float preferredHeight
        {
            get
            {
                // Height is an estimate of 30 units per line, wrapping at width/30 characters,
                // unlike Unity, which lays out the text with its font; for example, width 300 and
                // 15 characters give 2 lines, so 60.
                const float line = 30;
                int perLine = Math.Max(1, (int)(rectTransform.sizeDelta.x / line));
                return line * (text ?? "").Split('\n').Sum(l => Math.Max(1, (l.Length + perLine - 1) / perLine));
            }
        }
    }

    public class Button : MonoBehaviour
    {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(640, 1136);
        public float matchWidthOrHeight { get; set; }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            foreach (GameObject g in Lifecycle.Tree(gameObject).Reverse())
            {
                Graphic gr = g.GetComponent<Graphic>();
                if (gr == null || !gr.raycastTarget || !gr.enabled || !g.activeInHierarchy) continue;
                Vector3 p = gr.rectTransform.position;
                // The hit test shifts the point by the position only and ignores rotation and
                // scale, which Unity's screen-point test takes into account.
                if (gr.rectTransform.rect.Contains(eventData.position - new Vector2(p.x, p.y)))
                    resultAppendList.Add(new RaycastResult { gameObject = g });
            }
        }
    }

    public class AspectRatioFitter : MonoBehaviour
    {
        public float aspectRatio { get; set; } = 1;
    }

    public class Outline : MonoBehaviour { }
}
