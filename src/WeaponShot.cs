/*
 * Keeps a projectile loaded on a weapon and fires it. While the component is enabled, a coroutine
 * checks every 0.5 s. If nothing is loaded and either the inventory holds idBullet or isAmmoSelf
 * is set, it instantiates the bullet prefab under transPath and tweens the bow line to its second
 * position. attackShot turns the loaded arrow into a free physics body flying along the camera's
 * forward direction, removes one bullet from the inventory and clears arrow, so the next check
 * reloads.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class WeaponShot : MonoBehaviour {
    [Header("Setting and object")]

    private MainController main;
    public GameObject bulletObjPrefab;
    public Transform transPath;
    public Transform transBowLine;

    public int idBullet;
    public float forceShot;
    public Vector3[] positionBowLineV3;

    [Header("State")]
    public bool isAmmoSelf; // есть ли патроны кончено

    public GameObject bulletObj;
    public Arrow arrow;

    private void OnEnable() {
        main = MainController.Instance;
        StartCoroutine("crtReload");
    }

    IEnumerator crtReload() {
        while (true) {
            if (arrow == null && main.inventar.inventarDictionary.ContainsKey(idBullet)) {
                Creat();
            }
            if (arrow == null && !main.inventar.inventarDictionary.ContainsKey(idBullet) && isAmmoSelf) {
                Creat();
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void Creat() {
        if (main.inventar.inventarDictionary.ContainsKey(idBullet)) {
            bulletObj = CreatBullet();
            // positionBowLineV3 needs at least two entries.
            transBowLine.DOLocalMove(positionBowLineV3[1], 0.3f);
        } else if (isAmmoSelf) {
            bulletObj = CreatBullet();
            transBowLine.DOLocalMove(positionBowLineV3[1], 0.3f);
        }
    }

    public void attackShot() {
        if (arrow != null) {
            // включаем гравитация на объекте
            arrow.rigibody.isKinematic = false;
            arrow.rigibody.useGravity = true;
            arrow.trail.enabled = true;

            // удаляем объект пути
            bulletObj.transform.SetParent(null);

            // The speed equals forceShot along the camera's forward direction; for example, a
            // forceShot of 30 gives 30 units per second.
            arrow.rigibody.velocity = main.CameraFPS.transform.forward * forceShot;

            arrow.Init();

            arrow.isFly = true;

            // This check runs before RemoveItem, so it sees the stock as it was before this shot.
            if (!main.inventar.inventarDictionary.ContainsKey(idBullet) && isAmmoSelf) {
                main.ui.b_weapon_item_click();
            }
            
            main.inventar.RemoveItem(idBullet, 1);

            // Clearing arrow lets crtReload create the next bullet within 0.5 s, while the fired
            // object keeps flying on its own.
            arrow = null;
        }        
    }

    public GameObject CreatBullet() {
        GameObject ob = Instantiate(bulletObjPrefab);
        ob.transform.parent = transPath;
        ob.transform.localPosition = Vector3.zero;
        ob.transform.localScale = Vector3.one;
        ob.transform.localRotation = Quaternion.Euler(Vector3.zero);
        // The name records unscaled time to one decimal, for example bullet_12.3.
        ob.name = "bullet_" + Time.unscaledTime.ToString("F1");
        ob.SetActive(true);

        // The prefab must carry an Arrow component, because both attackShot and crtReload rely on
        // arrow.
        arrow = ob.GetComponent<Arrow>();
        return ob;
    }
}
