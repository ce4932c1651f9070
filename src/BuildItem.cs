/*
 * Marks an object as placeable by Builder, with a placement kind and an extra yaw. On Start it
 * resets any DropInfo list to exactly one of the item itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildItem : MonoBehaviour
{
    public enum TypeItemBuild
    {
        block,
        item,
        roof
    }
    public TypeItemBuild type;
    public float addAngle;
    public DropInfo dropInfo;
    public SceneObject so;
    public MeshRenderer mesh;//only for help
    void Start()
    {
        so = GetComponent<SceneObject>();
        if(GetComponent<DropInfo>()!=null)
        {
            dropInfo = GetComponent<DropInfo>();
            dropInfo.dropList = new List<DropInfo.DropInfoCount>();
            dropInfo.dropList.Add(new DropInfo.DropInfoCount(so, 1));
        }
    }
}
