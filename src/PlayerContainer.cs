/*
 * The player's Container: clicking a filled slot binds action_button1 to drop that item from data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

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
        // Takes the first empty slot, meaning id 0 or less; Find gives null when no slot is empty.
        var button = System.Array.Find(buttons, b => b.id <= 0);

        button.Set(SOCollection.GetInfo(so_id), count);
        button.AddEvent(() => { ActionDrop(so_id); }, action_button1, "Drop");
    }

    public bool Opened
    {
        get
        {
            return this.gameObject.activeSelf;
        }
    }

    void ActionDrop(int so_id)
    {
        data.Remove(so_id);
    }

}
