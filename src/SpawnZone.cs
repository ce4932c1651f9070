/*
 * Spawns bots until this zone's list reaches max_count, each one after a random delay, at a point
 * inside one of the child box colliders.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class SpawnZone : MonoBehaviour
{
    private MainController main;
    public List<Bot> source;
    public int max_count;
    public float[] intervalTimeSpawn;

    BoxCollider[] spawn_zone;
    public ReactiveCollection<Bot> spawnList;

    public void Init()
    {
        main = MainController.Instance;
        spawnList = new ReactiveCollection<Bot>();

        spawn_zone = GetComponentsInChildren<BoxCollider>();

        if (max_count > 0)
        {
            StartCoroutine(crtTimerSpawn());
        }

        // Each count change that leaves the list below max_count schedules one more delayed spawn,
        // so with max_count 3 spawns chain up to 3 and any drop below 3 starts another.
        spawnList.ObserveCountChanged()
            .Where(value => value < max_count)
            .Subscribe(_ => { StartCoroutine(crtTimerSpawn()); })
            .AddTo(this);
    }

    public Bot Spawn()
    {
        int select = Random.Range(0, source.Count);

        var point = GetRndPointInZone();

        var botScrpt = main.botController.CreatBot(source[select].gameObject, point, source[select].gameObject.name);
        spawnList.Add(botScrpt);
        botScrpt.spawnZone = this;
        botScrpt.Init();
        return botScrpt;
    }

    IEnumerator crtTimerSpawn()
    {
        // intervalTimeSpawn needs two entries: the minimum and maximum delay in seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(intervalTimeSpawn[0], intervalTimeSpawn[1]));
        Spawn();
    }

    public Vector3 GetRndPointInZone()
    {
        BoxCollider z = spawn_zone[Random.Range(0, spawn_zone.Length)];

        // Picks a random x and z inside the chosen collider's world bounds, at this object's
        // height.
        var point = new Vector3(Random.Range(z.bounds.min.x, z.bounds.max.x),
            transform.position.y,
            Random.Range(z.bounds.min.z, z.bounds.max.z));

        return point;
    }
}
