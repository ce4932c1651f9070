/*
 * A slot window that mirrors a ContainerData. Attach subscribes Draw to the data's change event,
 * so every Add, Remove or indexer write redraws the window. Draw clears the slot buttons, then
 * calls SetSlot once per stored id and count. SetSlot is empty here and is meant to be overridden.
 * ContainerData holds the id-to-count map and limits it to max_size distinct ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Container : OwerlayWindow
{
    public int max_size;
    public ContainerButton[] buttons;
    protected Dictionary<int, int> container;
    protected Action default_button_event;
    protected ContainerData data;

    /// <summary>
    /// Creates the window's own dictionary and hands default_button_event to every button, so
    /// assign that action before calling this.
    /// </summary>
    public void Init()
    {
        container = new Dictionary<int, int>();



		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].Init(default_button_event);
		}
    }
	/// <summary>
	/// Unsubscribes Draw from the previous data first, so a window that is re-attached does not
	/// redraw for two sources.
	/// </summary>
	public virtual void Attach(ContainerData data){
		if(this.data != null){
			this.data.OnValueChanged -= Draw;
		}
		this.data = data;
		data.OnValueChanged += Draw;
		Draw(data);
	}
	
	/// <summary>
	/// Clears buttons up to data.max_size, so buttons.Length must be at least that.
	/// </summary>
	protected virtual void Draw (ContainerData sender)
	{
		for (int i = 0; i < data.max_size; i++) {
			buttons [i].Clear();
		}
		foreach (KeyValuePair<int, int> item in sender.container) {
			SetSlot (item.Key, item.Value);
		}

	}
    protected virtual void SetSlot(int so_id, int count)
    {
    }

    public override void Close()
    {
		gameObject.SetActive (false);
        opened = false;
    }

     /// <summary>
     /// Hides every button, then shows only the first max_size of them, so max_size must not exceed
     /// buttons.Length.
     /// </summary>
     public override void Open()
    {
        gameObject.SetActive(true);
		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].gameObject.SetActive (false);
		}
		for (int i = 0; i < max_size; i++) {
			buttons [i].gameObject.SetActive (true);
		}
        opened = true;
    }
	public Dictionary<int, int> GetContainer(){
		return container;
	}
}





	public class ContainerData{
		public Dictionary<int, int> container;
		public int max_size;

		public ContainerData(int max_size){
			container = new Dictionary<int, int> ();
			this.max_size = max_size;
		}

		public event Action<ContainerData> OnValueChanged;

		public int this[int key]
		{
		get{
				return container[key];
			}
		set{
				container[key] = value;
				if(OnValueChanged != null){ OnValueChanged(this);}
			}
		}

		public bool Add(int id){
			return Add(id, 1);
		}
		/// <summary>
		/// A new id is refused only when max_size distinct ids are already stored; an existing id
		/// can always grow. For example, with max_size 2 holding {1:3, 4:1}, Add(7) returns false
		/// and Add(1, 2) gives {1:5}.
		/// </summary>
		public bool Add(int id, int count){
			if (container.Count >= max_size && !container.ContainsKey (id)) {
				return false;
			}
			if (container.ContainsKey (id)) {
				container [id] += count;
			} else {
				container.Add (id, count);
			}
			if(OnValueChanged != null){ OnValueChanged(this);}
			return true;
		}
		public bool Remove(int id){
			return Remove (id, 1);
		}
		/// <summary>
		/// The count is clamped at zero and the entry is then dropped, so removing 5 from {4:1}
		/// removes key 4 rather than leaving a negative count.
		/// </summary>
		public bool Remove(int id, int count){
			if (!container.ContainsKey (id)) {
				return false;
			}
			container[id] = Mathf.Clamp(container [id]- count, 0, int.MaxValue);
			if (container [id] == 0) {
				container.Remove (id);
			}
			if(OnValueChanged != null){ OnValueChanged(this);}
			return true;
		}
	}
