/*
 * Fires the Intro trigger when the body starts, waits introLength seconds (1.5 by default), then
 * sets StageMgr.isPlayedPlayerIntro.
 */
using System.Collections;
using UnityEngine;

public class PlayerAnimCtrl : MonoBehaviour {

    public Animator anim;
    public AudioClip getDmgSound;
    public float introLength = 1.5f;

    // 플레이어 인트로 후 적 인트로 시작
    IEnumerator Start()
    {
        anim = GetComponent<Animator>();
        anim.SetTrigger("Intro");
        yield return new WaitForSeconds(introLength);
        GameObject.Find("StageMgr").GetComponent<StageMgr>().isPlayedPlayerIntro = true;
    }
}
