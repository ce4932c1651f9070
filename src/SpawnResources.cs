/*
 * Scatters resource objects over a terrain by casting rays down from random points and placing
 * prefabs where the ground layer is hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpawnResources : MonoBehaviour
{
    public Terrain terrain;
    public LayerMask layer;
    public Transform pathTrans;
    public List<ItemSO> itemList;

    public int countItem;
    private int currentCountItem;

    public void Init()
    {
        // Each pass places every copy of one random entry, so the total can pass countItem: with
        // countItem 5 and entries of 3 copies, it stops at 6.
        while (currentCountItem < countItem)
        {
            var i = UnityEngine.Random.Range(0, itemList.Count);
            creat(itemList[i]);
        }
    }

    Vector3 randPos()
    {
        // The range is centred on world origin, not on the terrain's own position, and rays start
        // at height 100.
        float x = UnityEngine.Random.Range(-terrain.terrainData.size.x / 2, terrain.terrainData.size.x / 2);
        float z = UnityEngine.Random.Range(-terrain.terrainData.size.z / 2, terrain.terrainData.size.z / 2);

        return new Vector3(x, 100, z);
    }

    public Vector3 LaunchRayGround()
    {
        RaycastHit hit;
        var pos = randPos();
        if (Physics.Raycast(pos, Vector3.down, out hit, 1000, layer))
        {
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("ground"))
            {
                return hit.point;
            }
        }

        // Vector3.zero stands for no ground hit, including hits on other layers in the mask.
        return Vector3.zero;
    }

    private void creat(ItemSO item)
    {
        for (int i = 0; i < item.count; i++)
        {
            var pos = LaunchRayGround();
            if (pos != Vector3.zero)
            {
                CreatItemObject(item.so.gameObject, pos + Vector3.up * item.yUp, item.so.name);
                currentCountItem++;
            }
            else
            {
                // A miss retries the same copy, so every copy gets placed.
                i--;
            }
        }
    }

    public GameObject CreatItemObject(GameObject prefab, Vector3 position, string name_ob)
    {
        GameObject Itm = Instantiate(prefab);
        Itm.transform.parent = pathTrans;
        Itm.transform.position = position;
        // Appends the unscaled time to one decimal place.
        Itm.name = name_ob + Time.unscaledTime.ToString("F1");
        Itm.SetActive(true);
        return Itm;
    }
    [Serializable]
    public class ItemSO
    {
        public SceneObject so;
        public float yUp;
        public int count = 1;
    }
}
