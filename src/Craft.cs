/*
 * Holds crafting recipes as Inspector-editable data. Each instruction names the resulting
 * SceneObject, an int type and the components with their counts, while selectedCraftInstruction
 * holds the current choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class Craft : MonoBehaviour
{
    [System.Serializable]
    public class CraftInstruction
    {
        public int type;
        public SceneObject soCraft;
        public List<CraftComponent> comList;
    }
    [System.Serializable]
    public class CraftComponent
    {
        public SceneObject soCom;
        public int count;
    }
    public List<CraftInstruction> craftList;
    public CraftInstruction selectedCraftInstruction;
}
