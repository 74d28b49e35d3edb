/*
 * Moves the enemy toward a ball each physics step once the stage has started, and shows its HP
 * every frame. It spots damage or healing by comparing current HP with the value from the last
 * frame. Poison coroutines and other code lower enemyCurrHp. When the displayed HP reaches zero,
 * GameWin stops the stage and sets isDeath, which EnemyAnimCtrl polls to start the death sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 적이 이동하는 스크립트
public class EnemyCtrl : MonoBehaviour {
    public Transform tr;
    Rigidbody2D rb;

    public Color skyColor;

    public float speed = 30f; // 상대 공 추격 최고 스피드

    public float enemyInitHp = 20f;
    public float enemyCurrHp = 20f;
    /// <summary>
    /// HP as of the previous DispHp call, used only to detect a change; starting equal to
    /// enemyCurrHp avoids a false hit on the first frame.
    /// </summary>
    public float enemyLastHp = 20f;
    public float hitArea = 8f;

    public bool isDeath;

    public float itemShotMaxChance;
    public float itemShotcurrChance;
    float itemShotProportionalConst = 0.5f;
    private float itemShotfinalChance;

    public Text txtEnemyHp;

    GameObject ball;

    public GameObject bloodEnemy;

    [SerializeField]
    GameObject poisonParticle;
    [SerializeField]
    AudioClip poisonSound;
    [SerializeField]
    public bool poisonState;
    /// <summary>
    /// Handles of running Poison coroutines, kept so all of them can be stopped when HP reaches
    /// zero.
    /// </summary>
    List<Coroutine> poisons = new List<Coroutine>();

    // Start is called before the first frame update
    void Start()
    {
        tr = GetComponent<Transform>();
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        DispHp(enemyCurrHp);
    }

    // 물리 연산 프레임 단위 호출
	void FixedUpdate ()
    {
        ChaseBall(StageMgr.isStart);
    }
    
    // 볼 추격
    void ChaseBall(bool isGameStart)
    {
        // 게임 시작 후 enemy 추적 활성화
        if (isGameStart)
        {
            ball = FindClosestBall();

            if (ball != null && !isDeath)
            {
                // Normalizing makes speed the exact chase speed regardless of distance.
                Vector2 toVel = new Vector2(ball.transform.position.x - tr.position.x,
                                            ball.transform.position.y - tr.position.y).normalized;
                rb.velocity = toVel * speed;
            }
            else if (ball == null)
            {
                // With no ball to chase, the enemy heads back toward the world origin.
                Vector2 toZero = new Vector2(0 - tr.position.x,
                                             0 - tr.position.y).normalized;
                rb.velocity = toZero * speed;
            }

            // 오른쪽 룰랫 숨어버림
            rb.position = new Vector3(Mathf.Clamp(tr.position.x, -17f, 17f), tr.position.y, 0);
        }
    }

    // 가장 가까운 볼 찾기
    GameObject FindClosestBall()
    {
        GameObject closest = null;
        float closestDist = Mathf.Infinity;

        // A candidate must carry Ball or BallFake, move upward (positive y velocity) and sit below
        // the enemy; squared distance is enough to rank them. Returns null when no ball qualifies.
        GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");

        foreach (GameObject ball in balls)
        {
            if (ball.GetComponent<Ball>() != null)
            {
                if (ball.GetComponent<Ball>().rb.velocity.y > 0)
                {
                    Vector2 diff = ball.transform.position - tr.position;
                    float dist = diff.sqrMagnitude;

                    if (dist < closestDist)
                    {
                        if (ball.transform.position.y < tr.position.y)
                        {
                            closest = ball;
                            closestDist = dist;
                        }
                    }
                }
            }else if (ball.GetComponent<BallFake>() != null)
            {
                if (ball.GetComponent<BallFake>().rb.velocity.y > 0)
                {
                    Vector2 diff = ball.transform.position - tr.position;
                    float dist = diff.sqrMagnitude;

                    if (dist < closestDist)
                    {
                        if (ball.transform.position.y < tr.position.y)
                        {
                            closest = ball;
                            closestDist = dist;
                        }
                    }
                }
            }
        }

        return closest;
    }

    // Hp 표시
    void DispHp(float currHp)
    {
        //현재 체력이 이전 체력보다 작으면 체력이 감소한 경우.
        if (currHp < enemyLastHp)
        {
            // A drop in HP flashes red, shows the poison or blood sprite depending on poisonState,
            // and plays the damage clip from the child at index stageNum.
            StartCoroutine(ChangeTextColor(true));

            if(poisonState)
            {
                bloodEnemy.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("blood/poison");
            }else
            {
                bloodEnemy.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("blood/blood");
            }
            
            bloodEnemy.SetActive(true);
            SoundMgr.instance.PlaySoundEffect(1f, tr.GetChild(StageMgr.stageNum).GetComponent<EnemyAnimCtrl>().getDmgSound);
        }
        //체력이 증가한 경우
        else if (currHp > enemyLastHp)
        {
            StartCoroutine(ChangeTextColor(false));
        }

        //현재 체력을 마지막 체력 변수에 다시 지정. 다음번 검사를 위함.
        enemyLastHp = currHp;

        // Ceiling keeps partial HP visible: 0.4 shows as "01", and only currHp ≤ 0 reaches the
        // death branch.
        float hp = Mathf.Ceil(currHp);

        txtEnemyHp.text = string.Format("{0:00}", hp);

        if (hp <= 0)
        {
            if(!isDeath)
            {
                // Pending poison ticks are stopped so HP does not keep falling during the death
                // sequence.
                foreach (Coroutine poison in poisons) StopCoroutine(poison);
                hp = 0;
                GameWin();
            }
        }
    }

    // 데미지를 받으면 텍스트 색 변경후 1초 후에 변경된 색을 원상태인 흰색으로 복귀시킨다.
    IEnumerator ChangeTextColor(bool isDmaged)
    {
        // After a 0.25 s red or green flash, the text returns to white at 10% opacity.
        float tmpAlpha = 0.1f;
        if(isDmaged)
        {
            txtEnemyHp.color = new Color(1, 0, 0, 1);

            yield return new WaitForSeconds(0.25f);

            txtEnemyHp.color = new Color(1, 1, 1, tmpAlpha);
        }else
        {
            txtEnemyHp.color = new Color(0, 1, 0, 1);

            yield return new WaitForSeconds(0.25f);

            txtEnemyHp.color = new Color(1, 1, 1, tmpAlpha);
        }
    }

    public void StartPoison(int dmg, float tickTime, int tickNum)
    {
        poisonState = true;
        // Each call adds an independent coroutine, so several poisons stack their damage.
        poisons.Add(StartCoroutine(Poison(dmg, tickTime, tickNum)));
        SoundMgr.instance.PlaySoundEffect(1f, poisonSound);
    }

    // 독 코루틴
    public IEnumerator Poison(int dmg, float tickTime, int tickNum)
    {
        // 틱 횟수를 소진할 때까지 실행
        while (tickNum>0)
        {
            // The wait comes first, so the first tick lands tickTime after the call. Damage 2 with
            // 3 ticks of 1 s removes 6 HP over 3 s.
            yield return new WaitForSeconds(tickTime);

            GameObject poisnptcl = Instantiate(poisonParticle, tr.position, Quaternion.identity);
            poisnptcl.transform.parent = tr;

            enemyCurrHp -= dmg;

            tickNum--;
        }
        // 마지막 틱의 독 스프라이트를 DispHp가 표시한 뒤 해제
        yield return null;
        poisonState = false;
    }

    // 아이템 발싸 확률 증가
    public float ItemShotProbability()
    {
        // Each call raises the base chance by 10% of the maximum until it reaches it; an overshoot
        // is clamped on the next call. The lost-HP share then adds up to 0.5. With max 0.2,
        // current 0.1 and 10 of 20 HP lost: 0.12 + 0.25 = 0.37.
        if (itemShotcurrChance < itemShotMaxChance)
        {
            itemShotcurrChance += itemShotMaxChance * 0.1f ;
        }
        else if (itemShotcurrChance > itemShotMaxChance)
        {
            itemShotcurrChance = itemShotMaxChance;
        }

        // 맞은 횟수가 많아질수록 아이템 발사할 확률 증가
        itemShotfinalChance = itemShotcurrChance + (enemyInitHp - enemyCurrHp) / enemyInitHp * itemShotProportionalConst;

        return itemShotfinalChance;
    }

    private void GameWin()
    {
        // Clearing isStart stops ChaseBall from the next physics step; isDeath is what
        // EnemyAnimCtrl waits for.
        StageMgr.isStart = false;
        rb.velocity = Vector3.zero;
        isDeath = true;
    }
}
