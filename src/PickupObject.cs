/*
 * When isTake turns true, calls PushAllItemInInventar on any DropInfo and destroys the object;
 * false values are filtered out, and the subscription ends with this component.
 */
using System;
using UniRx;
using UnityEngine;

public class PickupObject : MonoBehaviour
{
    public BoolReactiveProperty isTake;
    void Awake()
    {
        isTake.Where(value => value)
            .Subscribe(_ =>
            {
                if (GetComponent<DropInfo>() != null)
                {
                    GetComponent<DropInfo>().PushAllItemInInventar();
                }

                destroyObject();
            })
            .AddTo(this);
    }

    void destroyObject()
    {
        Destroy(gameObject);
    }
}
