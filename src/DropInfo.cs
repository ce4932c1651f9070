/*
 * Holds the items a source drops as ScriptableObject-and-count pairs and moves them into the
 * player's inventory, either all at once or one item by id.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class DropInfo : MonoBehaviour
{
    [System.Serializable]
    public class DropInfoCount
    {
        public SceneObject so;
        public int count;
        public DropInfoCount(SceneObject so, int count)
        {
            this.so = so;
            this.count = count;
        }

    }
    public List<DropInfoCount> dropList;

    public void PushAllItemInInventar()
    {
        MainController.Instance.inventar.AddDropItem(dropList);
        dropList.Clear();

    }
    /// <summary>
    /// Moves only the first entry whose ID matches and does nothing when there is no match.
    /// </summary>
    public void PushItemInInventar(SceneObject so)
    {
		int i = - 1;
		for (int k = 0; k < dropList.Count; k++) {
			if (dropList[k].so.ID == so.ID) {
				i = k;
				break;
			}
		}
		if (i < 0) {
			return;
		}
        MainController.Instance.inventar.AddDropItem(dropList[i]);
        dropList.RemoveAt(i);
    }
}
