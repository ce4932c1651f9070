/*
 * Drives an NPC on a NavMeshAgent through normal wandering, aggressive chasing and attacking of
 * the player, and cowardly fleeing. Init puts it on the ground and subscribes to its Attackable:
 * damage changes the state, and death unregisters it and awards XP. A 10-second distance check
 * toggles isActive, which enables the animator and starts the wander and target-search coroutines.
 * Update does the per-frame chasing, fleeing and attack triggering, and timeRun counts how long a
 * chase has failed to close in.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;

public class Bot : MonoBehaviour
{
    private MainController main;
    public enum BotState
    {
        normal,
        agressive,
        coward,
    }
    [Header("Info")]
    public SceneObject so;
    public Attackable attacable;
    public SpawnZone spawnZone;
    [Header("Control")]
    public NavMeshAgent agent;
    public Transform mouthTrans;
    [Header("Settings")]
    public float atackDamage;
    public float atackRange;
    public float atackFrequencyTime;
    public float speedMove;
    public float speedMoveRun;
    public float targetFindDistance;
    public float missingTargetTime;
    public float stepDistance;
    public float activeDistance;
    [Range(0f, 1f)] public float kMobility;
    public bool notLeaveSelfZone;
    public bool isCoward;
    public bool isAgressive;
    public BoolReactiveProperty isActive;
    public BotState state;
    private float maxHP;
    public float XP;
    [Header("Anima")]
    public Animator anim;
    public float timeAnimAtack;
    bool coolDownActive;
    float timeRun;
    [Header("Sound")]
    public AudioSource audioSorce;
    /// <summary>
    /// Casts straight down from the bot and, whenever the ray misses or hits a layer other than
    /// "ground", retries from main.randPos(); it keeps looping until a ground hit, so main must
    /// already be set.
    /// </summary>
    public Vector3 LaunchRayGround()
    {
        RaycastHit hit;
        Vector3 point = transform.position;        
        while(true)
        {
            if (Physics.Raycast(point, Vector3.down, out hit, 1000f))
            {
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("ground"))
                    return hit.point;
                else point = main.randPos();
            }
            else point = main.randPos();
        }
    }
    public void Init()
    {
        // Assigned first because LaunchRayGround and every distance check read main.
        main = MainController.Instance;
        // HP at Init becomes the reference; any later different value counts as damage in the
        // subscription below.
        maxHP = attacable.HP.Value;
        transform.position = LaunchRayGround();
        agent.enabled = true;
        agent.speed = speedMove;

        attacable.isDestroy
        .Where(b => b)
        .Subscribe(_ =>
        {
            spawnZone.spawnList.Remove(this);
            main.botController.DestroyBot(this);
            isActive.Value = false;
            anim.SetTrigger("isDeath");
            StopAllCoroutines();
            agent.SetDestination(transform.position);
            agent.enabled = false;
            main.xp.Value += XP;
            MessageQueue.Add(new Message("Add " + XP + " exp"));
        }).AddTo(this);

        attacable.HP
        .Where(value => (value != maxHP && !attacable.isDestroy.Value))
        .Subscribe(_ =>
        {
            if (isCoward)
            {
                changeState(BotState.coward);
            }
            else
            {
                changeState(BotState.agressive);
                // Bots that are not aggressive by nature never run crtFindTargetAtack, so this
                // loop is what returns them to normal after a failed chase.
                if (!isAgressive) StartCoroutine(crtTargetAtack());
            }
        }).AddTo(this);
        isActive.Subscribe(b =>
        {
            if (b)
            {
                this.anim.enabled = true;
                startCrt();
            }
            else
            {
                // A dead bot keeps its animator running so the death animation is not frozen when
                // it drops out of range.
                if (attacable.HP.Value > 0f) this.anim.enabled = false;
            }
        }).AddTo(this);

        StartCoroutine(crtCheckActive());
        if (isActive.Value)
        {
            startCrt();
        }

    }
    void startCrt()
    {
        StartCoroutine(crtRandomMove());
        if (isAgressive)
        {
            StartCoroutine(crtFindTargetAtack());
        }
    }
    public void changeState(BotState st)
    {
        state = st;
        switch (st)
        {
            case BotState.normal:
                agent.speed = speedMove;
                break;
            case BotState.agressive:
                agent.speed = speedMoveRun;
                // Entering aggression restarts the failed-chase timer.
                timeRun = 0f;
                break;
            case BotState.coward:
                agent.speed = speedMoveRun;
                break;

        }
    }
    IEnumerator crtFindTargetAtack()
    {
        while (isActive.Value)
        {
            // Every 5 s a player within targetFindDistance starts a chase; otherwise a chase that
            // has gone missingTargetTime without closing in ends.
            if (DistanceToPlayer() <= targetFindDistance)
            {
                changeState(BotState.agressive);
            }
            else if (timeRun >= missingTargetTime)
            {
                changeState(BotState.normal);
            }
            yield return new WaitForSeconds(5f);
        }
    }
    IEnumerator crtTargetAtack()
    {
        while (state == BotState.agressive)
        {
            if (timeRun >= missingTargetTime)
            {
                changeState(BotState.normal);
            }
            yield return new WaitForSeconds(2.5f);
        }
    }
    IEnumerator crtRandomMove()
    {
        while (isActive.Value)
        {
            anim.SetFloat("IdleType", Random.value);
            // With kMobility 0.3, about three in ten 5-second ticks pick a new destination, and
            // only while in normal state.
            if (Random.value <= kMobility && state == BotState.normal)
            {
                agent.SetDestination(MoveRandomPosition(stepDistance));
            }
            yield return new WaitForSeconds(5f);
        }
    }
    IEnumerator crtCheckActive()
    {
        while (true)
        {
            if (DistanceToPlayer() <= activeDistance)
            {
                isActive.Value = true;
            }
            else
            {
                isActive.Value = false;
            }
            yield return new WaitForSeconds(10f);
        }
    }
    public Vector3 MoveRandomPosition(float range)
    {
        // Offsets are uniform within ±range on x and z; with notLeaveSelfZone they are applied to
        // a random point of the spawn zone instead of the bot's position.
        if (!notLeaveSelfZone)
            return transform.position + new Vector3(Random.Range(-range, range), 0f, Random.Range(-range, range));

        else return spawnZone.GetRndPointInZone() + new Vector3(Random.Range(-range, range), 0f, Random.Range(-range, range));
    }
    public float DistanceToPlayer()
    {
        return Vector3.Distance(transform.position, main.player.transform.position);
    }
    public float DistanceMouthToPlayer()
    {
        return Vector3.Distance(mouthTrans.position, main.player.transform.position);
    }
    IEnumerator crtAtack()
    {
        // The cooldown covers the whole cycle: damage lands timeAnimAtack after the swing starts
        // and the flag clears at atackFrequencyTime, e.g. at 0.5 s and 2 s.
        coolDownActive = true;
        anim.SetFloat("AtackType", Random.value);
        if (!attacable.isDestroy.Value)
        {
            anim.SetTrigger("isAtack");
            if (audioSorce != null)
            {
                audioSorce.Play();
            }
        }
        yield return new WaitForSeconds(timeAnimAtack);
        // Checked again after the wait so a bot killed mid-swing deals no damage.
        if (!attacable.isDestroy.Value)
        {
            main.hp.Value -= atackDamage;
        }
        yield return new WaitForSeconds(atackFrequencyTime - timeAnimAtack);
        coolDownActive = false;
    }
    private void Update()
    {
        if (isActive.Value)
        {
            if (state == BotState.agressive)
            {
                // Chases until the mouth is within 70% of atackRange (1.4 for a range of 2), then
                // stops and turns toward the player 10% per frame; attacks start inside the full
                // range, so stopping short keeps the player reachable.
                if (DistanceMouthToPlayer() >= atackRange * 0.7f)
                {
                    timeRun += Time.deltaTime;
                    agent.SetDestination(main.player.transform.position);
                }
                else
                {
                    timeRun = 0f;
                    agent.SetDestination(transform.position);
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(main.player.transform.position - transform.position), 0.1f);
                }
                if (!coolDownActive && DistanceMouthToPlayer() <= atackRange)
                {
                    StartCoroutine(crtAtack());
                }
            }
            else if (state == BotState.coward)
            {
                // Heads for the point mirrored away from the player, one bot-to-player distance
                // beyond itself, and calms down once at least 30% of activeDistance away.
                agent.SetDestination(transform.position + (transform.position - main.player.transform.position));
                if (DistanceToPlayer() >= activeDistance * 0.3f)
                {
                    changeState(BotState.normal);
                }
            }
            // Animator speed is the squared fraction of agent speed, so moving at half speed gives
            // 0.25.
            anim.SetFloat("Speed", GetSpeed() * GetSpeed());
        }
    }
    float GetSpeed()
    {
        return agent.velocity.magnitude / agent.speed;
    }
}
