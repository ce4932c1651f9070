// Stand-in for Unity's UI (UnityEngine.UI: Graphic, Image, Text, Button; UnityEngine: Canvas, CanvasGroup, Sprite); nothing is drawn.
using System;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [NonSerialized] private Coroutine fade;

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        // Over scaled (or unscaled) time from the next frame; a new fade replaces a running one.
        // With no duration, or on an inactive object, the alpha is set at once.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (fade != null)
                StopCoroutine(fade);
            fade = null;
            if (color.a == alpha)
                return;
            if (duration <= 0f || !gameObject.activeInHierarchy)
                SetAlpha(alpha);
            else
                fade = StartCoroutine(Fade(color.a, alpha, duration, ignoreTimeScale));
        }

        private void SetAlpha(float alpha) => color = new Color(color.r, color.g, color.b, alpha);

        private IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            yield return null;
            // The tolerance absorbs float rounding, so five 0.02 s frames finish a 0.1 s fade.
            while ((elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) < duration - 1e-5f)
            {
                SetAlpha(from + (to - from) * (elapsed / duration));
                yield return null;
            }
            SetAlpha(to);
            fade = null;
        }
    }

    public class Image : Graphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
    }

    public class Text : Graphic
    {
        private string m_Text = string.Empty;

        public string text { get => m_Text; set => m_Text = value ?? string.Empty; }
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new();
        public bool interactable { get; set; } = true;

        // Not Unity's API: a click from the host. Invokes onClick only while the button is active,
        // enabled and interactable, and no enabled CanvasGroup on or above it is not; returns whether it did.
        public bool Press()
        {
            if (!isActiveAndEnabled || !interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable)
                        return false;
            onClick?.Invoke();
            return true;
        }

        public void OnPointerClick(PointerEventData eventData) => Press();
    }
}
