/*
 * Handles the Escape/back key. It keeps a list of the objects from gameObjectList that are
 * currently active, appended in the order they were enabled, and each press disables the newest
 * one. When nothing is open, it shows pauseObj or, if there is none, loads nameSceneBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class VEsc : MonoBehaviour {
    public List<GameObject> gameObjectList;
    public List<GameObject> gameObjectListActive;
    public string nameSceneBack;
    public GameObject pauseObj;

    private void Awake() {
        for (int i = 0; i < gameObjectList.Count; i++) {
            // Copies the index so that each lambda captures its own value instead of the shared
            // loop variable.
            int ii = i;
            if (gameObjectList[i].activeSelf) {
                gameObjectListActive.Add(gameObjectList[i]);
            }
            gameObjectList[ii].OnEnableAsObservable().Subscribe(_ => { gameObjectListActive.Add(gameObjectList[ii]); });
            gameObjectList[ii].OnDisableAsObservable().Subscribe(_ => { gameObjectListActive.Remove(gameObjectList[ii]); });
        }
    }

    private void closePopUp() {
        // Disabling fires the OnDisable subscription, which removes the object from the list.
        // Update calls this only when the list is non-empty.
        gameObjectListActive[gameObjectListActive.Count-1].SetActive(false);
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (gameObjectListActive.Count == 0 && nameSceneBack != string.Empty) {
                // выход с игры
                if (pauseObj != null) {
                    pauseObj.SetActive(true);
                } else {
                    Application.LoadLevel(nameSceneBack);
                }
            }
            else if (gameObjectListActive.Count > 0) {
                closePopUp();
            }
            else if (nameSceneBack == string.Empty) {
                print("Quit App");
            }
        }
    }
}
