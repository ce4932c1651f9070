/*
 * A NavMeshAgent enemy that wanders while passive, then chases and attacks its object of interest,
 * or flees from it, once that object comes near. InitActive starts a once-a-second check that
 * flips BehaviourActivated, whose setter also switches the agent speed and the find zone's
 * transparency. Each frame, Update runs the passive or active logic and passes the animator a
 * speed ratio. Damage lowers current_hp until Death disables the component and the agent and posts
 * a kill message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Enemy : MonoBehaviour, IDamagable
{
    Color normal_color = new Color(1f, 1f, 1f, 1f);

    Color transpanent_color = new Color(1f, 1f, 1f, 0.4f);

    public Func<Vector3> TargetPointRequest;

    public int ID;
    public string Name;

    public Sprite Icon;

    public float target_find_distance;
    public float target_miss_time;
    public float attack_range;
    public float attack_damage;
    public float passive_speed;
    public float active_speed;
    public bool is_coward;
    public bool is_agressive;

    public float max_hp;
    public float current_hp;

    public int xp;

    public SpriteRenderer find_zone;
    public SpriteRenderer target_zone;
    public Animator anim;

    public int attack_types;

    private NavMeshAgent agent;

    private float state_time;
    private float max_time_this_state;
    private Vector3 motion_target;
    private Transform object_of_interest;

    private bool behaviour_activated;
    private float missing_timer;

    private bool dead;

    public event Action<Enemy> OnDeath;

    /// <summary>
    /// The agent is fetched here and must exist before InitActive, because the BehaviourActivated
    /// setter writes agent.speed; returning this lets a caller chain.
    /// </summary>
    public Enemy Init(Transform ooi)
    {
        agent = GetComponent<NavMeshAgent>();

        HideHighlight();

        object_of_interest = ooi;

        // A 0.5 s idle makes the first wander target come half a second after spawning.
        Idle(0.5f);

        EventTrigger eventTrigger = this.GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener((BaseEventData bed) =>
        {
        });
        eventTrigger.triggers.Add(entry);

        return this;
    }

    public void InitActive()
    {
        StartCoroutine(crt_SerchForOOI());
    }

    public void TakeDamage(float value, IDamagable sender)
    {
        TakeDamage(value);
    }

    public void TakeDamage(float value)
    {
        // Once dead, further hits do nothing, so Death runs at most once through this path.
        if (dead)
            return;

        current_hp -= value;

        if (current_hp <= 0)
            Death();
        else
            anim.SetTrigger("Damaged");
    }

    public float GetCurrentHP()
    {
        return current_hp;
    }

    public float GetMaxHP()
    {
        return max_hp;
    }

    public void Attack()
    {
        // Lowers the shared player health on MainController; NPCAnimations.Attack forwards here.
        MainController.Instance.hp.Value -= attack_damage;
    }

    void Death()
    {
        anim.SetTrigger("Death");
        dead = true;
        // Disabling the component stops Update; NPCDestructor later removes the object by reading
        // Dead.
        this.enabled = false;
        agent.enabled = false;
        MessageQueue.Add(new Message(" killed", Icon));
    }

    void Update()
    {
        if (BehaviourActivated)
        {
            ActiveBehaviourUpdate();
        }
        else
        {
            PassiveBehaviourUpdate();
        }

        anim.SetFloat("Speed", GetSpeed());
    }

    void HideHighlight()
    {
        find_zone.gameObject.SetActive(false);
        target_zone.gameObject.SetActive(false);
    }

    void AuxHighlight()
    {
        target_zone.transform.Rotate(0, 0, 1f);
        target_zone.transform.position = motion_target;
        Debug.DrawLine(transform.position, target_zone.transform.position);
    }

    void ActiveBehaviourUpdate()
    {
        if (is_coward)
            CowardBehaviourUpdate();
        else
            AgressiveBehaviourUpdate();
    }

    void CowardBehaviourUpdate()
    {
        // Mirrors the target through this enemy: with the enemy at (0,0,0) and the target at
        // (2,0,0), the point is (-2,0,0).
        var target_pos = Position + (Position - object_of_interest.position);
        motion_target = target_pos;
        agent.SetDestination(target_pos);
    }

    void AgressiveBehaviourUpdate()
    {
        float distance = Vector3.Distance(transform.position, object_of_interest.position);

        bool in_range = (distance < attack_range);

        // The bool still holds last frame's value, so StartAttack fires only on the frame the
        // target enters range.
        if (in_range && !anim.GetBool("InAttackRange"))
        {
            anim.SetTrigger("StartAttack");
        }

        anim.SetBool("InAttackRange", in_range);

        motion_target = object_of_interest.position;
        
        // In range, the destination is the enemy's own position, so it stops while the line below
        // turns it toward the target.
        agent.SetDestination(in_range ? Position : object_of_interest.position);

        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(object_of_interest.transform.position - transform.position), 0.1f);
    }

    void PassiveBehaviourUpdate()
    {
        state_time += Time.deltaTime;
        if (state_time > max_time_this_state)
            ChangeState();

        agent.SetDestination(motion_target);
    }

    void ChangeState()
    {
        // Random.value above 0.7, about three tenths of the time, makes the enemy pause where it
        // is; otherwise TargetPointRequest supplies the point.
        motion_target = UnityEngine.Random.value > 0.7f ? transform.position : TargetPointRequest();
        state_time = 0;
        max_time_this_state = UnityEngine.Random.Range(3f, 9f);
    }

    void Idle(float time = 0)
    {
        motion_target = transform.position;
        state_time = 0;
        max_time_this_state = time == 0 ? UnityEngine.Random.Range(3f, 9f) : time;
    }

    IEnumerator crt_SerchForOOI()
    {
        // missing_timer adds one second for each check made while active with the target beyond
        // target_find_distance, and resets only when activation happens again. With
        // target_miss_time 3, four such checks give 4 > 3 and return the enemy to passive.
        float tick_time = 1f;
        WaitForSeconds wfs = new WaitForSeconds(tick_time);

        while (true)
        {
            //якщо поведінка пасивна і ціль близько, то вмикаємо активну поведінку і скидуємо таймер
            if (!BehaviourActivated && Vector3.Distance(transform.position, object_of_interest.position) < target_find_distance)
            {
                BehaviourActivated = true;
                missing_timer = 0;
            }

            //якшо поведінка активна і ціль далеко, то збільшуємо таймер
            if (BehaviourActivated && Vector3.Distance(transform.position, object_of_interest.position) > target_find_distance)
            {
                missing_timer += tick_time;
            }

            //якщо таймер перетнув ліміт, то переходимо у пасивну
            if(missing_timer > target_miss_time)
            {
                BehaviourActivated = false;
            }

            yield return wfs;
        }
    }

    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public bool BehaviourActivated
    {
        get { return behaviour_activated; }
        set
        {
            behaviour_activated = value;

            agent.speed = value ? active_speed : passive_speed;

            find_zone.color = value ? normal_color : transpanent_color;
        }
    }

    private float GetSpeed()
    {
        // The distance from position to position plus velocity equals the velocity's length, so
        // this is speed over agent.speed: 3 against 6 gives 0.5.
        return Vector3.Distance((agent.velocity + transform.position), transform.position) / agent.speed;
    }

    public bool Dead
    {
        get
        {
            return dead;
        }
    }
}
