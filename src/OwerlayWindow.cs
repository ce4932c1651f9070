/*
 * Base for overlay windows: OpenOrClose picks Close or Open from the opened flag, which only
 * derived overrides can change, since the base versions are empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OwerlayWindow : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    protected bool opened;

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public virtual void Close()
    {
    }

    public virtual void Open()
    {
    }

    public virtual void OpenOrClose()
    {
        if (opened)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

}
