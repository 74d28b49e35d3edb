/*
 * A court item that fires its effect when a ball moving upward enters its trigger: clone or
 * shukuchi switches on the player's fake racket, and poison starts a poison on the enemy. It then
 * calls StageMgr.NoItem and deactivates itself, so each item fires at most once until it is
 * reactivated.
 */
using UnityEngine;

// 코트 위 아이템: 플레이어의 공(올라가는 공)이 닿으면 효과 발동
public class ItemCtrl : MonoBehaviour {

    public enum Effect
    {
        Clone, Shukuchi, Poison
    }

    public Effect effect;
    public int poisonDmg = 1;
    public float poisonTickTime = 1f;
    public int poisonTickNum = 3;

    void OnTriggerEnter2D(Collider2D col)
    {
        Ball ball = col.GetComponent<Ball>();
        if (ball == null || ball.rb.velocity.y <= 0)
        {
            return;
        }
        // Player child 0, then child 3, is the FakeRacket under the first body; any other child
        // order breaks this lookup.
        FakeRacketCtrl fakeRacket = GameObject.FindGameObjectWithTag("Player").transform.GetChild(0).GetChild(3).GetComponent<FakeRacketCtrl>();
        switch (effect)
        {
            case Effect.Clone:
                fakeRacket.isCloneOn = true;
                fakeRacket.gameObject.SetActive(true);
                break;
            case Effect.Shukuchi:
                fakeRacket.isShukuchiOn = true;
                fakeRacket.gameObject.SetActive(true);
                break;
            case Effect.Poison:
                GameObject.FindGameObjectWithTag("Enemy").GetComponent<EnemyCtrl>().StartPoison(poisonDmg, poisonTickTime, poisonTickNum);
                break;
        }
        GameObject.Find("StageMgr").GetComponent<StageMgr>().NoItem();
        gameObject.SetActive(false);
    }
}
