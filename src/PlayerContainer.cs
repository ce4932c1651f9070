using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inventory container for the player. The drop action removes the item from the underlying
/// container.
/// </summary>
public class PlayerContainer : Container
{
    public Button action_button1;
    public Button action_button2;

    public void Init()
    {
        base.Init();
    }

    protected override void SetSlot(int so_id, int count)
    {
        var SO = SOCollection.GetInfo(so_id);

        buttons[0].Set(SOCollection.GetInfo(so_id), count);
        buttons[0].AddEvent(() => { ActionDrop(so_id); }, action_button1, "Drop");
    }

    /// <summary>
    /// Open state comes from whether the GameObject is active, not from a separate flag.
    /// </summary>
    public bool Opened
    {
        get
        {
            return this.gameObject.activeSelf;
        }
    }

    void ActionDrop(int so_id)
    {
        container.Remove(so_id);
    }

}
