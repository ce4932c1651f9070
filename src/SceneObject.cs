/*
 * Describes a world object and its kind; the name field hides the inherited Object.name.
 */
using UnityEngine;

public class SceneObject : MonoBehaviour
{
    public int ID;
    public new string name;
    public Sprite icon;
    public bool isAtackable;
    public bool isFood;
    public bool isEquip;
    public bool isBuild;
    public Type type;

    public enum Type
    {
        other = 0, resource_axe,resource_pick, enemy, build
    }
}
