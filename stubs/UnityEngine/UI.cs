// Stand-in for Unity's UI (UnityEngine.UI: Graphic, Image, Text, Selectable, Button; UnityEngine:
// Canvas, CanvasGroup, Sprite): the state the scripts set and read, alpha fades, and button clicks
// sent by the host. Nothing is drawn.
using System;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>A placeholder image; it has a name and nothing to draw.</summary>
    public class Sprite : Object
    {
        public Sprite()
        {
        }

        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Canvas : Behaviour
    {
    }

    /// <summary>
    /// Alpha and interaction for a UI subtree. A group that is enabled and not interactable makes
    /// the Selectables below it ignore clicks.
    /// </summary>
    public class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private bool m_BlocksRaycasts = true;
        [SerializeField]
        private bool m_IgnoreParentGroups = false;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }

        public bool ignoreParentGroups
        {
            get { return m_IgnoreParentGroups; }
            set { m_IgnoreParentGroups = value; }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A UI element with a color; CrossFadeAlpha fades color.a over time.</summary>
    public class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color m_Color = new Color(1f, 1f, 1f, 1f);

        [NonSerialized]
        private Coroutine fade;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>
        /// Fades color.a to alpha over duration seconds of scaled time, or of unscaled time when
        /// ignoreTimeScale is set. A new fade replaces a running one. With a zero duration, or
        /// while the GameObject is inactive, the alpha is set at once.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            StopFade();
            if (m_Color.a == alpha)
            {
                return;
            }
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                SetAlpha(alpha);
                return;
            }
            fade = StartCoroutine(FadeRoutine(m_Color.a, alpha, duration, ignoreTimeScale));
        }

        private void StopFade()
        {
            if (fade != null)
            {
                StopCoroutine(fade);
                fade = null;
            }
        }

        private void SetAlpha(float alpha)
        {
            Color c = m_Color;
            c.a = alpha;
            color = c;
        }

        private IEnumerator FadeRoutine(float from, float to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            // The fade advances from the frame after the call.
            yield return null;
            while (true)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                // The tolerance absorbs float rounding, so five 0.02 s frames finish a 0.1 s fade.
                if (elapsed >= duration - 1e-5f)
                {
                    break;
                }
                SetAlpha(from + (to - from) * (elapsed / duration));
                yield return null;
            }
            SetAlpha(to);
            fade = null;
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>Kept within 0..1, as in Unity.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = string.Empty;

        /// <summary>Never null: null is stored as an empty string, as in Unity.</summary>
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    /// <summary>The interactable part of Unity's Selectable.</summary>
    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>Enabled, with its GameObject active in the hierarchy.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        /// <summary>
        /// interactable, and no enabled CanvasGroup on this object or above it (up to one with
        /// ignoreParentGroups) has interactable off.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        stop = true;
                    }
                }
                if (stop)
                {
                    break;
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// Not Unity's API: a click from the host. Invokes onClick only while the button is enabled,
        /// active in the hierarchy and interactable; returns whether it did.
        /// </summary>
        public bool Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return false;
            }
            if (m_OnClick != null)
            {
                m_OnClick.Invoke();
            }
            return true;
        }

        /// <summary>A left click presses the button, as in Unity.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            Press();
        }
    }
}
