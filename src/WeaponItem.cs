/*
 * Describes a weapon item: a serializable list pairing scene object types with damage amounts,
 * plus a default damage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponItem : MonoBehaviour {
    public List<Damage> damageList;
    public int numButtonSprite;
    public bool isTool;

    public float damageDefault = 10;

    [Serializable]
    public class Damage {
        public SceneObject.Type type;
        public float damage;
    }
}
