/*
 * Holds the SceneObject prefabs that SOCollection.GetInfo indexes by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneObjectCollection : MonoBehaviour
{
    public List<SceneObject> SoList;
}
