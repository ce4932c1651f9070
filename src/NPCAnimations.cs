/*
 * Forwards animation calls to the parent Enemy, and after each attack shifts the animator's
 * AttackType float to a neighbouring attack variant.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCAnimations : MonoBehaviour
{
    public int attack_types;
    public int idle_types;

    Enemy enemy_script;
    Animator anim;
    float current_at;
    float target_at;
    public float swap_time = 10;

    void Start()
    {
        enemy_script = GetComponentInParent<Enemy>();
        anim = GetComponent<Animator>();
    }

    public void Attack()
    {
        enemy_script.Attack();
    }

    public void AttackEnded()
    {
        StartCoroutine(crt_SwapAttack());
    }

    public void IdleEnded()
    {
        
    }

    IEnumerator crt_SwapAttack()
    {
        // At 0 the step is +1, at attack_types-1 it is -1, and otherwise it is random. With
        // swap_time 10, going from 2 to 1 adds -0.1 on each of ten frames, then the value snaps to
        // 1.
        float sign = (current_at == 0) ? 1 : 
            (current_at >= attack_types - 1) ? -1 :
            Random.value > 0.5f ? 1 : -1;

        target_at = current_at + sign;
        float step = sign / swap_time;

        for(int i = 0; i < swap_time; ++i)
        {
            current_at += step;
            anim.SetFloat("AttackType", current_at);
            yield return null;
        }
        anim.SetFloat("AttackType", target_at);
        current_at = target_at;
    }

}
