/*
 * Plays the logo animation and sound, then loads the Main scene after two seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CIManager : MonoBehaviour
{
    public AudioSource source;
    public Animator anim;

    private void Start()
    {
        // Invoke uses scaled time, so a timescale left at zero would stop the scene from loading.
        Time.timeScale = 1;
        anim.SetTrigger("Logo");
        source.Play();
        Invoke("GoTitle", 2f);
    }
    void GoTitle()
    {
        SceneManager.LoadScene("Main");
    }
}
