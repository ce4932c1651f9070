/*
 * Stores two tunable amounts, hpAdd and foodAdd, each defaulting to 10.
 */
using UnityEngine;

public class Food : MonoBehaviour {
    public float hpAdd = 10f;
    public float foodAdd = 10f;
}
