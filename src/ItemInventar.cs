/*
 * An inventory or loot cell holding an item id. One handler takes the item from the current drop,
 * and the other selects the item for actions.
 */
using UnityEngine;
using UnityEngine.UI;
public class ItemInventar : MonoBehaviour {
    public int id;
    public Image ItemImage;
    public Text CountText;
    /// <summary>
    /// Moves this item from the current drop into the inventory, calls ui.b_lootOpen, and destroys
    /// this cell after 0.1 s.
    /// </summary>
    public void b_take(){
        VSound.Tap();
        MainController.Instance.dropInfo.PushItemInInventar(MainController.Instance.sceneObjectCollection.SoList[id]);
        MainController.Instance.ui.b_lootOpen();
        destroyObject();

    }

    public void b_selected(){
        VSound.Tap();
        SceneObject so = MainController.Instance.sceneObjectCollection.SoList[id];
        MainController.Instance.ui.soItemSelectForAction = so;
        // Action buttons are shown only for items that can be built, eaten or equipped.
        if (so.isBuild || so.isFood || so.isEquip)
        {
            MainController.Instance.ui.show_item_action_button();
        }else{
            MainController.Instance.ui.hide_item_action_button();
        }
    }

    void destroyObject(){
        Destroy(gameObject, 0.1f);
    }

}
