/*
 * A UI slot that shows one item's icon and count, with an id of 0 marking it as empty. Init gives
 * the button its own click event and keeps a default action on it. Clear returns the slot to that
 * state. Set fills the slot, and AddEvent stacks more click listeners. The drag and pointer-up
 * handlers do nothing beyond returning early for an empty slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class ContainerButton : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler
{
    public int id;

    public Image icon;
    public Button button;
    public Text count_label;

    Button.ButtonClickedEvent bce_self;
    private Action default_event;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (id <= 0)
            return;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (id <= 0)
            return;
    }

    public void Init(Action default_event)
    {
        id = 0;
        this.default_event = default_event;

        // A new event replaces the button's onClick, so listeners set on it before are dropped;
        // Clear and AddEvent use this event, so Init must run first.
        bce_self = new Button.ButtonClickedEvent();

        if (default_event != null)
            bce_self.AddListener(() => { default_event(); });

        button.onClick = bce_self;
    }

    public void Clear()
    {
        id = 0;

        bce_self.RemoveAllListeners();

        if (default_event != null)
            bce_self.AddListener(() => { default_event(); });

        icon.enabled = false;
        count_label.text = string.Empty;
    }

    public void Set(SceneObject so, int count)
    {
        id = so.ID;
        icon.sprite = so.icon;
        icon.enabled = true;
        count_label.text = count.ToString();
    }

    public void AddEvent(Action action, Button action_button, string action_name)
    {
        // Clicking this slot later rebinds action_button: its old listeners are removed, the given
        // action is attached, and its child Text is set to action_name.
        bce_self.AddListener(() =>
        {
            action_button.onClick.RemoveAllListeners();
            action_button.onClick.AddListener(() => { action(); });
            action_button.GetComponentInChildren<Text>().text = action_name;
        });
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (id <= 0)
            return;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (id <= 0)
            return;
    }
}
