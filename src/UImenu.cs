using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;

public class UImenu : MonoBehaviour {
    [Header("scaleInOut")]
    public List<GameObject> goListForScaleInOut;

    [Header("Load")]
    public Image sliderLoadProgress;
    public CanvasGroup LoadCanvasGroup;
    private AsyncOperation asyncOperation;

    public bool isShowMusicInfo;
    public Image musicInfoImage;
    public Text musicInfoText;
    public Button b_musicInfo;
    [Header("musicInfo")]
    public float speedAnimationMusicInfo = 0.2f;
    public float speedScale = 0.5f;
    public float sizeScale = 1.2f;

    private void Start() {
        // Resets the time scale to 1 so the scaled-time tweens started in this menu run, whatever
        // value it was left at.
        Time.timeScale = 1;
        foreach (GameObject ob in goListForScaleInOut) {
            scaleInOut(ob);
        }
    }

    public void b_play() {
        VSound.Tap();
        LoadCanvasGroup.gameObject.SetActive(true);
        // The scene load waits for the 0.5 s fade to finish, so the overlay is fully opaque before
        // loading begins.
        LoadCanvasGroup.DOFade(1, 0.5f).OnComplete(() => {
            StartCoroutine(crt_Load());
        });        
    }

    public void b_showHideMusicInfo() {
        VSound.Tap();
        isShowMusicInfo = !isShowMusicInfo;
        // The button stays disabled until the fill tween completes, so a second tap cannot start
        // overlapping tweens.
        b_musicInfo.enabled = false;
        // Fill and text alpha are first snapped to the opposite end and then tweened. Showing runs
        // from 0 to 1 and hiding runs from 1 to 0.
        musicInfoImage.fillAmount = isShowMusicInfo ? 0 : 1;
        musicInfoText.DOFade(isShowMusicInfo ? 0 : 1, 0);
        musicInfoText.DOFade(isShowMusicInfo ? 1 : 0, speedAnimationMusicInfo);
        musicInfoImage.DOFillAmount(isShowMusicInfo ? 1 : 0, speedAnimationMusicInfo).OnComplete(() => {
            b_musicInfo.enabled = true;
        });
    }

    public void scaleInOut(GameObject ob) {
        // Loops forever in yoyo fashion toward sizeScale. With the defaults, a scale of 1 goes to
        // 1.2 and back in 1 s, taking 0.5 s each way.
        ob.GetComponent<RectTransform>().DOScale(sizeScale, speedScale).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    public void b_ResetGames() {
        VSound.Tap();
        // Deletes every key, including the mute and volume settings that VSound stores.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
    public void b_RateIt() {
        VSound.Tap();
        Application.OpenURL("market://details?id=com.galromex.dinohunter");
    }
    public void b_MoreGames() {
        VSound.Tap();
        Application.OpenURL("market://search?q=pub:galromex");
    }

    IEnumerator crt_Load() {
        asyncOperation = SceneManager.LoadSceneAsync("Game");
        while (!asyncOperation.isDone) {
            // The load progress is copied into the fill each frame until the load is done.
            sliderLoadProgress.fillAmount = asyncOperation.progress;
            yield return null;
        }
        asyncOperation.allowSceneActivation = true;
    }
}
