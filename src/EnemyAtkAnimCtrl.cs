/*
 * Plays the enemy's swing animation and sound when a ball enters its trigger after a restart. It
 * can also start one or two background music clips.
 */
using UnityEngine;

public class EnemyAtkAnimCtrl : MonoBehaviour {

    public Animator anim;
    Ball ball;

    [SerializeField]
    private AudioClip swingSound;
    [SerializeField]
    private AudioClip[] enemyBGM;

	void OnEnable () {
        anim = GetComponent<Animator>();
        // Animation speeds up by 0.1 per stage; stage 3 runs at 1.3. PlayRandomAttackAnim sets the
        // speed back to 1 after the first swing.
        anim.speed = 1 + StageMgr.stageNum * 0.1f;
    }

    public void PlayEnemyBGM()
    {
        // Two clips go to PlayBGM together; one clip plays alone; any other count plays nothing.
        if(enemyBGM.Length == 2)
        {
            SoundMgr.instance.PlayBGM(enemyBGM[0], enemyBGM[1]);
        }else if(enemyBGM.Length == 1)
        {
            SoundMgr.instance.PlayBGM(enemyBGM[0]);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (Ball.isReStart && col.gameObject.tag == "Ball")
        {
            PlayRandomAttackAnim();
        }
    }

    public void PlayRandomAttackAnim()
    {
        // Random.Range with integer bounds excludes the upper bound, so rand is 0 or 1 with equal
        // chance.
        int rand = Random.Range(0, 2);

        if (rand == 0)
        {
            anim.SetTrigger("attackL");
        }
        else
        {
            anim.SetTrigger("attackR");
        }
        SoundMgr.instance.PlaySoundEffect(1f, swingSound);

        anim.speed = 1;
    }
}
