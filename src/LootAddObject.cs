/*
 * Rebuilds the loot panel from this object's DropInfo. It destroys the old loot cells, then
 * creates one cell per drop entry showing its icon and count.
 */
using UnityEngine;

public class LootAddObject : MonoBehaviour {
    public LootAddObject(){}

    public void showLoot()
    {
        var main = MainController.Instance;
        int lootButtonCount = main.ui.ItemBoxLootList.Count;
        for (int i = 0; i < lootButtonCount; i++)
        {
           // Unity objects that are already destroyed compare equal to null, so those entries are
           // skipped rather than destroyed twice.
           if (!main.ui.ItemBoxLootList[i].Equals(null)){
                Destroy(main.ui.ItemBoxLootList[i].gameObject);
           }
        }
        main.ui.ItemBoxLootList.Clear();

        DropInfo dropInfo = GetComponent<DropInfo>();

        int count = dropInfo.dropList.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject obj = Instantiate(main.ui.ItemBoxLootPrefab);
            // Each cell is parented under the loot panel and its scale is reset to one after
            // parenting.
            obj.transform.parent = main.ui.BoxLootRectPath;
            obj.name = "item";
            obj.transform.localScale = Vector3.one;
            ItemInventar item = obj.GetComponent<ItemInventar>();
            item.id = dropInfo.dropList[i].so.ID;
            item.CountText.text = "" + dropInfo.dropList[i].count;
            item.ItemImage.sprite = dropInfo.dropList[i].so.icon;
            main.ui.ItemBoxLootList.Add(item);
        }
   }
}
