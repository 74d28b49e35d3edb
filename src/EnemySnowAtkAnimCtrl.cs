/*
 * Picks a random side for a swing whenever a ball enters the trigger, remembering the last side in
 * nowRot. Staying on the same side fires the attack trigger as well as the turn trigger; switching
 * fires only the turn trigger.
 */
using UnityEngine;

public class EnemySnowAtkAnimCtrl : MonoBehaviour {

    public Animator anim;

    [SerializeField]
    private AudioClip swingSound;
    [SerializeField]
    private AudioClip enemyBGM;
    int nowRot = 1;

	void OnEnable () {
        print("attackanim");
        anim = GetComponent<Animator>();
        // Speeds animation by 0.1 per stage; this class never resets it.
        anim.speed = 1 + StageMgr.stageNum * 0.1f;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Ball")
        {
            int rand = Random.Range(0, 2);

            if (rand == 0)
            {
                if (nowRot == 0)
                {
                    anim.SetTrigger("attackL");
                }
                anim.SetTrigger("turnAttackL");
                nowRot = rand;
            }
            else
            {
                if (nowRot == 1)
                {
                    anim.SetTrigger("attackR");
                }
                anim.SetTrigger("turnAttackR");
                nowRot = rand;
            }

            SoundMgr.instance.PlaySoundEffect(1f, swingSound);

        }
    }
}
