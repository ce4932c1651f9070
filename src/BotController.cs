/*
 * Starts only the spawn zones whose GameObjects are active, and keeps botList in step with the
 * bots it creates and removes.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotController : MonoBehaviour
{
    public Transform transformBotParent;
    public SpawnZone[] spawn_zones;
    public List<Bot> botList;
    public void Init()
    {
        foreach (var spawnzone in spawn_zones)
        {
            if (spawnzone.gameObject.activeSelf)
            {
                spawnzone.Init();
            }
        }
    }
    public Bot CreatBot(GameObject prefab, Vector3 position, string name_ob)
    {
        GameObject ob = Instantiate(prefab);
        ob.transform.parent = transformBotParent;
        ob.transform.position = position;
        // Appends the creation time to one decimal, e.g. "Bot" at 12.34 s becomes "Bot12.3".
        ob.name = name_ob + Time.unscaledTime.ToString("F1");
        ob.SetActive(true);
        botList.Add(ob.GetComponent<Bot>());
        return ob.GetComponent<Bot>();
    }
    public void DestroyBot(Bot bot)
    {
        botList.Remove(bot);
        // Delayed by 3 s, leaving time for the death animation that Bot triggers in the same death
        // handler.
        Destroy(bot.gameObject, 3f);
    }
}
