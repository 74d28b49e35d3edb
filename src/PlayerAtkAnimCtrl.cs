/*
 * Plays a random left or right swing animation and a swing sound when the ball enters this
 * object's trigger, but only while Ball.isReStart is set. The ball's current speed is sampled at
 * that moment for the animator speed.
 */
using UnityEngine;

public class PlayerAtkAnimCtrl : MonoBehaviour {

    public Animator anim;
    [SerializeField] AudioClip swingSound;

    public Ball ball;
    float ballSpeed;

    void Awake()
    {
        ball = GameObject.Find("Ball").GetComponent<Ball>();
    }

    void OnEnable()
    {
        anim = GetComponent<Animator>();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
            if(Ball.isReStart)
            {
                ballSpeed = ball.currSpeed;
                // 공이 닿았냐
                if (col.gameObject.tag == "Ball") {
                PlayRandomAttackAnim();
                }
            }
        }
    public void PlayRandomAttackAnim() {
        int judge = Random.Range(0, 2);
        // Speed is 1 + ballSpeed/100, so a ball at 55 gives 1.55; the method puts it back to 1
        // before returning.
        anim.speed = 1 + ballSpeed * 0.01f;
         if (judge == 0) {
                anim.SetTrigger("attackL");
            } else {
                anim.SetTrigger("attackR");
            }

            SoundMgr.instance.PlaySoundEffect(1f, swingSound);
            anim.speed=1;
    }
}
