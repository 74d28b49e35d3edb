using System.Collections;
using UnityEngine;

// 공: 서브, 리턴, 실점
public class Ball : MonoBehaviour {

    public static bool isReStart;

    public float currSpeed;
    public float acceleration;
    public float maxSpeed;
    public bool started;
    public Rigidbody2D rb;

    // 코트: x -17 ~ 17, 플레이어 라인 y -20, 적 라인 y 20
    const float courtHalfWidth = 17f;
    const float backLine = 20f;

    StageMgr stageMgr;
    EnemyCtrl enemyCtrl;
    PlayerCtrl playerCtrl;

    void Awake()
    {
        isReStart = false;
        rb = GetComponent<Rigidbody2D>();
        stageMgr = GameObject.Find("StageMgr").GetComponent<StageMgr>();
        enemyCtrl = GameObject.FindGameObjectWithTag("Enemy").GetComponent<EnemyCtrl>();
        playerCtrl = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCtrl>();
    }

    public void StartGameCoroutine(float delay)
    {
        StartCoroutine(StartGame(delay));
    }

    // 터치로 시작된 뒤 delay초 후 적이 플레이어 쪽으로 서브
    IEnumerator StartGame(float delay)
    {
        yield return new WaitUntil(() => started);
        yield return new WaitForSeconds(delay);
        if (!StageMgr.isStart || playerCtrl.isDeath || enemyCtrl.isDeath)
        {
            yield break;
        }
        rb.position = enemyCtrl.transform.position;
        Shoot(-backLine);
        isReStart = true;
    }

    // 반대편 라인의 임의의 x를 향해 현재 속도로
    void Shoot(float lineY)
    {
        Vector2 target = new Vector2(Random.Range(-courtHalfWidth, courtHalfWidth), lineY);
        rb.velocity = (target - rb.position).normalized * currSpeed;
    }

    void FixedUpdate()
    {
        // 벽 반사
        if ((rb.position.x <= -courtHalfWidth && rb.velocity.x < 0) || (rb.position.x >= courtHalfWidth && rb.velocity.x > 0))
        {
            rb.velocity = new Vector2(-rb.velocity.x, rb.velocity.y);
        }
        if (!isReStart)
        {
            return;
        }
        if (rb.position.y < -backLine)
        {
            playerCtrl.playerCurrHp -= 1;
            Miss();
        }
        else if (rb.position.y > backLine)
        {
            enemyCtrl.enemyCurrHp -= 1;
            Miss();
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (!isReStart)
        {
            return;
        }
        // 내려오는 공은 플레이어가, 올라가는 공은 적이 받아친다
        if (col.name == "PlayerHitArea" && rb.velocity.y < 0)
        {
            Return(backLine);
            // 플레이어 리턴 횟수만큼 아이템 생성
            stageMgr.numToSpawnItem += 1;
        }
        else if (col.name == "EnemyHitArea" && rb.velocity.y > 0)
        {
            Return(-backLine);
            // 적의 아이템 샷: 맞을수록 확률 증가, 플레이어 중독
            if (Random.Range(0f, 1f) < enemyCtrl.ItemShotProbability())
            {
                playerCtrl.StartPoison(1, 1f, 1);
            }
        }
    }

    void Return(float lineY)
    {
        currSpeed = Mathf.Min(currSpeed + acceleration, maxSpeed);
        Shoot(lineY);
    }

    // 실점 후 경기 중이면 1초 뒤 다시 서브
    void Miss()
    {
        isReStart = false;
        rb.velocity = Vector2.zero;
        StartCoroutine(StartGame(1f));
    }
}
