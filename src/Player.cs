/*
 * Places the player on random ground, plays footsteps while it moves on the ground, and swings the
 * hand with a sound that matches the selected object. Init must run before handAttack, because it
 * stores the MainController used there.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class Player : MonoBehaviour
{
    private const float timerStep = 0.37f;

    private MainController main;
    public GameObject Hand;
    public RigidbodyFirstPersonController rfps;
    private VSound[] sndRandomStepList;

    public void Init()
    {
        main = MainController.Instance;

        // Casts again until the result is not Vector3.zero, which marks a miss, then starts two
        // units above the hit point.
        while (true)
        {
            var randPos = main.LaunchRayGround();

            if (randPos != Vector3.zero)
            {
                transform.position = randPos + Vector3.up * 2;
                break;
            }
        }

        sndRandomStepList = VSound.NewRandom("step_0");
        this.transform
            .ObserveEveryValueChanged(t => t.position)
            .Where(_ => rfps.Grounded)
            .Subscribe(p =>
            {
                // The timer only runs on frames where the position changed while grounded, so a
                // step sounds every 0.37 s of movement, the first one after 0.2 s.
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    VSound.PlayRandom(sndRandomStepList);
                    timer = timerStep;
                }
            }).AddTo(this);
    }

    private float timer = 0.2f;
    public void handAttack()
    {
        if (main.SelectedSceenObject == null || main.weapon == null)
        {
            VSound.Play("miss");
        }
        else
        {
            if (main.SelectedSceenObject.type == SceneObject.Type.resource_pick)
            {
                VSound.Play("PickStone");
            }
            else if (main.SelectedSceenObject.type == SceneObject.Type.resource_axe)
            {
                VSound.Play("WoodChop");
            }
            else if (main.SelectedSceenObject.type == SceneObject.Type.build)
            {
                VSound.Play("WoodChop");
            }
            else
            {
                VSound.Play("miss");
            }
        }

        // Three chained tweens: tilt to -20 to -45 degrees on x in 0.07 s, swing to 55 to 70 in
        // 0.1 s, then return to 0 in 0.12 s, with z kept at -10.
        Hand.transform.DOLocalRotate((-Vector3.right * UnityEngine.Random.Range(20f, 45f) + Vector3.back * 10), 0.07f)
        .OnComplete(() =>
        {
            Hand.transform.DOLocalRotate((Vector3.right * UnityEngine.Random.Range(55f, 70f) + Vector3.back * 10), 0.1f)
                .OnComplete(() => { Hand.transform.DOLocalRotate((Vector3.right * 0 + Vector3.back * 10), 0.12f); });
        });
    }

    // Update is called once per frame
    void Update()
    {
    }
}
