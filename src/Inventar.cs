/*
 * Keeps the player's items as an id-to-count reactive dictionary, so UI subscribers see every
 * change. The AddDropItem overloads merge a drop list, a single drop entry, an id and count, or
 * one SceneObject into the dictionary. All overloads except the SceneObject one queue a pickup
 * message, looking up name and icon in sceneObjectCollection.SoList. Because of that lookup, each
 * id must be a valid index there.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class Inventar : MonoBehaviour
{
    MainController main;
    public ReactiveDictionary<int, int> inventarDictionary;

    /// <summary>
    /// Must run before anything reads or loads the inventory, because the dictionary is created
    /// only here.
    /// </summary>
    public void Init()
    {
        main = MainController.Instance;
        inventarDictionary = new ReactiveDictionary<int, int>();
    }
    public void AddDropItem(List<DropInfo.DropInfoCount> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (!inventarDictionary.ContainsKey(list[i].so.ID)){
                inventarDictionary.Add((list[i].so.ID), list[i].count);
            }
            else{
                inventarDictionary[list[i].so.ID] += list[i].count;
            }
            // Posts one message per list entry, each with a 0.5 s argument, so picking up a whole
            // drop shows several short messages.
            MessageQueue.Add(new Message("Add " + list[i].count + " " + main.sceneObjectCollection.SoList[list[i].so.ID].name, main.sceneObjectCollection.SoList[list[i].so.ID].icon, 0.5f));
        }
    }

    public void AddDropItem(DropInfo.DropInfoCount dic)
    {
        if (!inventarDictionary.ContainsKey(dic.so.ID)){
            inventarDictionary.Add(dic.so.ID, dic.count);
        }else{
            inventarDictionary[dic.so.ID] += dic.count;
        }
        MessageQueue.Add(new Message("Add " + dic.count + " " + main.sceneObjectCollection.SoList[dic.so.ID].name, main.sceneObjectCollection.SoList[dic.so.ID].icon, 0.5f));
    }

    public void AddDropItem(int id, int count)
    {
        if (!inventarDictionary.ContainsKey(id))
        {
            inventarDictionary.Add(id, count);
        }
        else
        {
            inventarDictionary[id] += count;
        }
        MessageQueue.Add(new Message("Add " + count + " " + main.sceneObjectCollection.SoList[id].name, main.sceneObjectCollection.SoList[id].icon));
    }

    /// <summary>
    /// Adds exactly one unit and shows no message, so callers such as fishing post their own.
    /// </summary>
    public void AddDropItem(SceneObject so)
    {
        if (!inventarDictionary.ContainsKey(so.ID))
        {
            inventarDictionary.Add(so.ID, 1);
        }
        else
        {
            inventarDictionary[so.ID]++;
        }
    }
    /// <summary>
    /// The id must already be present, because indexing a missing key throws. The entry is dropped
    /// when its count reaches zero or below.
    /// </summary>
    public void RemoveItem(int id, int count){
        inventarDictionary[id] -= count;
        if (inventarDictionary[id] <= 0){
            inventarDictionary.Remove(id);
        }
    }
    /// <summary>
    /// Returns false when the last unit was removed and the entry deleted, and true while units
    /// remain.
    /// </summary>
    public bool RemoveItem(SceneObject so){
        inventarDictionary[so.ID]--;
        if (inventarDictionary[so.ID] <= 0)
        {
            inventarDictionary.Remove(so.ID);
            return false;
        }
        return true;
    }
}
