/*
 * Drives fishing for an equipped tool. Every half second a camera ray checks for water in front of
 * the player; when water is found and building mode is off, fishing becomes available and the UI
 * toggle follows it. Setting isFishingAction starts or stops the crtFishing coroutine and tilts
 * the hand. Each tick lowers the progress value. At zero the tick adds one fish to the inventory
 * and resets the progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class Fishing : MonoBehaviour
{
    MainController main;
    public LayerMask layerWater;
    public float raycastDistance = 10f;
    public BoolReactiveProperty isCanFishing;
    public BoolReactiveProperty isFishingAction;
    public FloatReactiveProperty FishingProgress;
    float _fishingProgress;
    public float speedFishing = 10f;
    public SceneObject soFish;

    public void Init()
    {
        main = MainController.Instance;
        // Keeps the starting progress as the full value, used to refill the progress and as the
        // indicator's maximum.
        _fishingProgress = FishingProgress.Value;
        main.ui.AtackEvent.Subscribe(_ => { isFishingAction.Value = false;}).AddTo(this);
        isCanFishing.Subscribe(main.ui.bgo_fishing.SetActive).AddTo(this);

        isFishingAction.Subscribe(b => {
            if(b){
                // Started by name so that the StopCoroutine call with the same name can stop it.
                StartCoroutine("crtFishing");
                main.player.Hand.transform.DOLocalRotate(Vector3.right * 20f, 0.3f);
            }
            else{
                StopCoroutine("crtFishing");
                main.player.Hand.transform.DOLocalRotate(Vector3.zero, 0.3f).OnComplete(main.ui.hide_indicator);
            }
        });
        StartCoroutine(crtCheckFishing());
    }

    void OnDisable()
    {
        isCanFishing.Value = false;
    }


    bool LaunchRayFindWater()
    {
       RaycastHit hit;
        if (Physics.Raycast(main.CameraFPS.transform.position, main.CameraFPS.transform.forward, out hit, raycastDistance, layerWater))
            {
               // Beyond the layer mask, the hit must also be on the layer named "Water"; anything
               // else counts as no water.
               if (hit.collider.gameObject.layer != LayerMask.NameToLayer("Water"))
               {
                return false;
               }
               return true;
            }
            return false;
        }
         IEnumerator crtCheckFishing()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.5f);
                isCanFishing.Value =  LaunchRayFindWater() & !main.isBuild.Value;
            }
        }

        IEnumerator crtFishing()
        {
           while (true)
            {
                yield return new WaitForSeconds(0.2f);
                // Cancels fishing as soon as the water check fails, for example when the player
                // looks away.
                isFishingAction.Value &= isCanFishing.Value; 
                // Each tick lasts 0.2 s. For example, with a full value of 100 and speedFishing
                // 10, a fish takes ten ticks, about two seconds.
                FishingProgress.Value -= speedFishing;
                main.ui.change_indicator(soFish.icon, soFish.name, FishingProgress.Value, _fishingProgress);
                if(FishingProgress.Value <= 0){
                    addFish();
                    isFishingAction.Value = false;
                    FishingProgress.Value = _fishingProgress;
                }
            }
        }

        void addFish(){
            main.inventar.AddDropItem(soFish);
            MessageQueue.Add(new Message("Add 1 " + soFish.name, soFish.icon));
        }
    }
