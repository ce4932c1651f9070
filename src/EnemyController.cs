/*
 * Spawns enemies from prefabs under one parent, gives each the player as its object of interest,
 * and tracks them in a list. Init must run first, because it creates that list and initialises
 * every spawn zone.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public List<Enemy> list_of_enemies;
    public Enemy[] source;

    public Transform parent;

    public SpawnZone[] spawn_zones;

    private Transform player;

	public void Init(Transform player)
    {
        list_of_enemies = new List<Enemy>();

        this.player = player;

        foreach (var zone in spawn_zones)
            zone.Init();
    }

    static int _created = 0;
    public Enemy CreateEnemy(int id, Vector3 position)
    {
        // id is one-based: id 1 uses source[0].
        var go = Instantiate(source[id - 1].gameObject);
        go.name = source[id - 1].Name + "-" + ++_created;
        go.transform.SetParent(parent);
        go.transform.position = position;
        var script = go.GetComponent<Enemy>();

        script.Init(player);

        if (script.is_coward || script.is_agressive)
            script.InitActive();

        list_of_enemies.Add(script);

        return script;
    }
}
