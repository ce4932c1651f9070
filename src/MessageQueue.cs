/*
 * Shows queued messages one at a time in a single panel, fading each one in, holding it, then
 * fading it out. The queue and the instance are static, so any code can call Add once Awake has
 * run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageQueue : MonoBehaviour
{
    public Image icon;
    public Text label;
    public CanvasGroup group;

    static Queue<Message> queue;
    static MessageQueue instance;

    public static void Add(Message message)
    {
        queue.Enqueue(message);

        // A count of one means nothing is showing yet; otherwise the running Show reaches this
        // message later, since it keeps its own message at the head until it dequeues.
        if (queue.Count == 1)
        {
            instance.StartCoroutine(instance.Show());
        }
    }

    void Awake()
    {
        queue = new Queue<Message>();
        instance = this;
    }

    IEnumerator Show()
    {
        var msg = queue.Peek();

        group.alpha = 0f;

        label.text = msg.text;

        icon.sprite = msg.icon;
        icon.enabled = (msg.icon != null);

        float timer = 0;
        float time_to_show = 0.75f;

        while(timer < time_to_show)
        {
            timer += Time.deltaTime;
            group.alpha = timer / time_to_show;
            yield return null;
        }

        group.alpha = 1f;

        // With the default time of 2.5 s, a message stays fully visible for 2.5 s between two 0.75
        // s fades.
        yield return new WaitForSeconds(msg.time);

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            group.alpha = timer / time_to_show;
            yield return null;
        }

        group.alpha = 0f;

        queue.Dequeue();
        if(queue.Count > 0)
        {
            StartCoroutine(Show());
        }
    }

}
public class Message
{
    public string text;
    public Sprite icon;
    public float time;

    public Message(string text) { this.text = text; time = 2.5f; }
    public Message(string text, Sprite icon) : this(text) { this.icon = icon; }
    public Message(string text, Sprite icon, float time) : this(text, icon) { this.time = time; }
    public Message(string text, float time) : this(text) { this.time = time; }
}
