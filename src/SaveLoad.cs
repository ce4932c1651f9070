/*
 * Serializable save classes: DataBase gathers inventory entries, the equipped item id, placed
 * world objects with hp and transform, player stats and position, with vectors stored as Vec3.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
//данные которые сохраняются всегда
[System.Serializable]
public class DataBase
{
    public List<InventItem> inventItemList;
    public int itemEquipID;
    public List<WorldObject> worldObjectList;
    public float hp;
    public float food;
    public float xp;
    public int level;
    public Vec3 position;
}
[Serializable]
public class InventItem
{
    public int id;
    public int count;
    public InventItem( int id, int count)
    {
        this.id = id;
        this.count = count;
    }
}
[Serializable]
public class WorldObject
{
    public int id;
    public float hp;
    public Vec3 position;
    public Vec3 rotation;
    public WorldObject( int id, float hp,Vec3 position,Vec3 rotation)
    {
        this.id = id;
        this.hp = hp;
        this.position = position;
        this.rotation = rotation;
    }
}
[Serializable]
public class Vec3
{
    public float x;
    public float y;
    public float z;
    public Vec3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
    /// <summary>
    /// Explicit, so capturing a position needs a cast such as (Vec3)transform.position.
    /// </summary>
    public static explicit operator Vec3(Vector3 v)
    {
        return new Vec3(v.x, v.y, v.z);
    }
    /// <summary>
    /// Implicit, so a loaded Vec3 can be assigned wherever a Vector3 is expected.
    /// </summary>
    public static implicit operator Vector3(Vec3 v)
    {
        return new Vector3(v.x, v.y, v.z);
    }
}
