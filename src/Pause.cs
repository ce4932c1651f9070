/*
 * While enabled, stops game time and sets MainController's isGame to false; disabling restores
 * both.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
    void OnEnable()
    {
        Time.timeScale = 0;
        MainController.Instance.isGame = false;
    }
    void OnDisable()
    {
        Time.timeScale = 1;
        MainController.Instance.isGame = true;
    }
}
