/*
 * A craft-list button; clicking it makes its instruction the current craft selection and tells the
 * UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCraft : MonoBehaviour {
    public int id;
    public Craft.CraftInstruction craftInstruction;
    public Image icon;
    public Text name;
    public Image backImage;
    public void b_click(){
        MainController.Instance.craft.selectedCraftInstruction = craftInstruction;
        MainController.Instance.ui.craftInstructionSelected();
    }
}
