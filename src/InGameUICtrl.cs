/*
 * Keeps the most recently awakened instance in a static field. On victory it resets the time scale
 * to 1 and loads Main.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InGameUICtrl : MonoBehaviour {

    public static InGameUICtrl instance;

    void Awake()
    {
        instance = this;
    }

    // 승리: 메인으로 돌아감
    public void OnVictory()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("Main");
    }
}
