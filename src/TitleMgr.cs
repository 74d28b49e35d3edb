/*
 * Sets the title flag on the Canvas animator. While title is set, it schedules NextAction five
 * seconds ahead on every frame, and the first of those calls to run loads build scene 1.
 */
using UnityEngine;

public class TitleMgr : MonoBehaviour {

	// Use this for initialization
    public bool title;
    public Animator anim;
	void Start () {
        anim = GameObject.Find("Canvas").GetComponent<Animator>();
        title = true;
	}

    // Update is called once per frame
    void Update()
    {
        if (title)
        {
            anim.SetBool("IsTitle", true);
            Invoke("NextAction", 5);

        }
        else
        {
            anim.SetBool("IsTitle", false);
        }
    }

    void NextAction()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
    }
}
