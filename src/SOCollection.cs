/*
 * Looks up SceneObject prefabs by id, used directly as an index into MainController's SoList, and
 * instantiates copies of them.
 */
using UnityEngine;
public class SOCollection : MonoBehaviour
{
    static SOCollection instance;

    public void Init()
    {
        instance = this;
    }

    public static SceneObject Create(int id)
    {
        return Instantiate(GetInfo(id).gameObject).GetComponent<SceneObject>();
    }

    public static SceneObject GetInfo(int id)
    {
        return MainController.Instance.sceneObjectCollection.SoList[id];
    }
}
