/*
 * Drives each stage by reading one row of the stage table into the ball, enemy and item settings,
 * and by swapping enemy, wall, court and camera colours. StageStart advances the static stageNum,
 * refills player HP and applies that row, or ends the run past the tenth stage by setting stageNum
 * to -1. Setting isReadyToStart makes Update run StartGame once, which pauses time until a touch
 * begins and then starts play. SpawnItem runs every frame and places one item when the count
 * reaches the stage's threshold and no item is out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
public class StageMgr : MonoBehaviour {

    /// <summary>
    /// Static so other scripts, such as the walls and shadows, can wait for play to begin.
    /// </summary>
    public static bool isStart = false;

    public static bool isReadyToStart;

    public bool isPlayedPlayerIntro = false;

    /// <summary>
    /// Static, so its value carries over between scene loads.
    /// </summary>
    public static int stageNum;
    /// <summary>
    /// One row per stage, ten in all. The columns are ball speed, acceleration, max speed, enemy
    /// speed, half the enemy hit width, enemy HP, highest item index, item count threshold and item
    /// shot chance.
    /// </summary>
    float[,] stage = {{ 55, 5, 120, 55.0f, 2.6f, 5, 7, 2 , 0.1f},
                                    { 50, 5, 120, 67.0f, 3.2f, 7, 8, 2 , 0.1f},
                                    { 55, 5, 120, 71.0f, 3.2f, 9, 9, 2 , 0.15f},
                                    { 50, 5, 120, 70.0f, 4.0f, 10, 10, 2 , 0.2f},
                                    { 55, 5, 120, 71.0f, 3.2f, 12, 11, 2 , 0.25f},
                                    { 55, 5, 120, 71.0f, 3.4f, 15, 12, 2 , 0.5f},
                                    { 55, 5, 125, 72.0f, 4.1f, 17, 12, 2 , 0.3f},
                                    { 60, 5, 125, 73.0f, 3.6f, 20, 12, 2 , 0.35f},
                                    { 60, 5, 130, 71.0f, 3.9f, 25, 12, 2 , 0.5f},
                                    { 70, 5, 140, 70.0f, 4.2f, 40, 13, 2 , 0.5f}
                                    };

    [SerializeField] EnemyCtrl enemyCtrl;
    [SerializeField] PlayerCtrl playerCtrl;

    [SerializeField] Ball ball;
    [SerializeField] Wall3DCtrl wallRCtrl;
    [SerializeField] Wall3DCtrl wallLCtrl;
    [SerializeField] CourtCtrl courtCtrl;

    public Vector2 startPoint;
    public GameObject enemy;
    public GameObject player;
    public Transform tr;

    public GameObject[] items;
    Transform item;
    public bool isThereItem;
    public int numToSpawnItem;
    /// <summary>
    /// Index of the previous item, which the next spawn may not repeat; it starts at 0, so the
    /// first item is never index 0.
    /// </summary>
    int lastSpawnItem;
    public Vector2 itemPos;
    public InGameUICtrl inGameUI;

    public GameEngine ge;
    public Text txtPlayerHp;
    public Text txtEnemyHp;
    public Text touchToStart;

    private void Awake()
    {
        enemy = GameObject.FindGameObjectWithTag("Enemy");
        enemyCtrl = enemy.GetComponent<EnemyCtrl>();
        player = GameObject.FindGameObjectWithTag("Player");
        playerCtrl = player.GetComponent<PlayerCtrl>();
        ball = GameObject.Find("Ball").GetComponent<Ball>();
        item = GameObject.Find("Item").GetComponent<Transform>();
        tr = GetComponent<Transform>();
        inGameUI = GameObject.Find("InGameUI").GetComponent<InGameUICtrl>();
        // Shows only the player child for equipped item 0, 1 or 2; other values leave the children
        // as they are.
        switch (PlayerPrefs.GetInt("Equipment"))
        {
            case 0: player.transform.GetChild(0).gameObject.SetActive(true);
                player.transform.GetChild(1).gameObject.SetActive(false);
                player.transform.GetChild(2).gameObject.SetActive(false);
                break;
            case 1: player.transform.GetChild(1).gameObject.SetActive(true);
                player.transform.GetChild(0).gameObject.SetActive(false);
                player.transform.GetChild(2).gameObject.SetActive(false);
                break;
            case 2: player.transform.GetChild(2).gameObject.SetActive(true);
                player.transform.GetChild(1).gameObject.SetActive(false);
                player.transform.GetChild(0).gameObject.SetActive(false);
                break;
        }
    }
    // Use this for initialization
    void Start () {
        // Offsets the increment in StageStart, so the first stage applied is the stageNum value
        // set before the scene loaded.
        stageNum -= 1;
        StageStart();
	}

    // Update is called once per frame
    void Update()
    {
        if (isReadyToStart)
        {
            // Consumed in the same frame so StartGame starts only once per request.
            isStart = false;
            StartCoroutine(StartGame());
            isReadyToStart = false;
        }
        SpawnItem();
    }

    IEnumerator StartGame()
    {
        Debug.Log("StartGame work");
        // Pauses play; yield return null still resumes each frame with timeScale 0, so touches are
        // still polled.
        Time.timeScale = 0;
        DispGameStartLogo(isStart);
        while (!isStart)
        {
            // 게임 시작
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    isStart = true;
                    ball.started = true;
                    SoundMgr.instance.StopBGM();
                    DispGameStartLogo(isStart);
                    Time.timeScale = 1;
                    touchToStart.enabled = false;
                    // The active enemy child for this stage holds the attack controller that
                    // starts the enemy music.
                    enemy.transform.GetChild(stageNum).GetChild(1).GetComponent<EnemyAtkAnimCtrl>().PlayEnemyBGM();
                }
            }
            yield return null;

        }
    }

    /// <summary>
    /// Hides both HP texts and shows the prompt, then reverses that once the game has started.
    /// </summary>
    void DispGameStartLogo(bool isStart)
    {
        txtPlayerHp.enabled = false;
        txtEnemyHp.enabled = false;
        touchToStart.enabled = true;
        if (isStart)
        {
            txtPlayerHp.enabled = true;
            txtEnemyHp.enabled = true;
            touchToStart.enabled = false;
        }
    }
    // 스테이지 시작시 스테이지 지형 변경 및 적 스탯 변경
    public void StageStart()
    {
        // 새로운 스테이지마다 Hp회복
        stageNum += 1;
        // The refill happens before the range check, so it also runs when the stage count is
        // exceeded.
        playerCtrl.playerCurrHp = playerCtrl.playerInitHp;
        playerCtrl.playerLastHp = playerCtrl.playerCurrHp;
        if (stageNum <= 9)
        {
            // Expects ten enemy children, one per stage; all are hidden and then the current one
            // is shown.
            for (int i =0;i <= 9;i++)
            {
                enemy.transform.GetChild(i).gameObject.SetActive(false);
            }
            enemy.transform.GetChild(stageNum).gameObject.SetActive(true);
            ball.currSpeed = stage[stageNum,0];
            ball.acceleration = stage[stageNum,1];
            ball.maxSpeed = stage[stageNum,2];
            enemyCtrl.speed = stage[stageNum,3];
            enemyCtrl.enemyInitHp = stage[stageNum,5];
            enemyCtrl.enemyCurrHp = enemyCtrl.enemyInitHp;
            enemyCtrl.enemyLastHp = enemyCtrl.enemyCurrHp;
            enemyCtrl.itemShotMaxChance = stage[stageNum,8];
            enemyCtrl.isDeath = false;


            // The table stores half the width, so row 0's 2.6 gives a hit box 5.2 wide and 4 tall.
            enemyCtrl.hitArea = stage[stageNum,4] * 2;
            enemyCtrl.transform.FindChild("EnemyHitArea").GetComponent<BoxCollider2D>().size = new Vector2(enemyCtrl.hitArea, 4);
            enemyCtrl.skyColor = enemy.transform.GetChild(stageNum).GetChild(0).FindChild("EnemyCamera").GetComponent<Camera>().backgroundColor;
            // All three equipment variants get the enemy camera's sky colour, so the view matches
            // whichever is active.
            playerCtrl.transform.GetChild(0).GetChild(0).GetChild(0).FindChild("PlayerCamera").GetComponent<Camera>().backgroundColor = enemyCtrl.skyColor;
            playerCtrl.transform.GetChild(1).GetChild(0).GetChild(0).FindChild("PlayerCamera").GetComponent<Camera>().backgroundColor = enemyCtrl.skyColor;
            playerCtrl.transform.GetChild(2).GetChild(0).GetChild(0).FindChild("PlayerCamera").GetComponent<Camera>().backgroundColor = enemyCtrl.skyColor;
            // Walls and court read StageMgr.stageNum themselves, so these calls must follow the
            // increment above.
            wallLCtrl.ChangeWall();
            wallRCtrl.ChangeWall();
            courtCtrl.ChangeCourt();

        }
       
        else
        {
            GameFinish();
        }
    }

    void GameFinish()
    {
        // -1 marks a finished run; SpawnItem checks for it before indexing the table.
        stageNum = -1;
    }

    void SpawnItem()
    {
        // GameFinish 뒤(stageNum -1)에는 스테이지가 없다
        if(!isThereItem && stageNum >= 0)
        {
            // Column 7 is 2 in every row, so a spawn waits until numToSpawnItem reaches 2.
            if (numToSpawnItem >= (int)stage[stageNum, 7])
            {
                // 생성 범위 x, z 축 변수로 조절 가능
                float iX = UnityEngine.Random.Range(-13f, 13f);

                float iZ = 0;
                do
                { 
                    // Re-rolled within -17.5 to 17.5 until it lies outside -2 to 2, which keeps
                    // items off the middle strip.
                    iZ = UnityEngine.Random.Range(-17.5f, 17.5f);
                } while (iZ >= -2f && iZ <= 2f);
            // 이전에 열렸던 아이템과 중복이 될 수 없다
                int index;
                // The outer loop also rejects index 13 while the fake racket reports isShukuchiOn;
                // the inner loop rejects a repeat of the last item.
                do
                {
                    do
                    {
                        // Range is upper-exclusive, hence the +1; in stage 0 the index runs from 0
                        // to 7 inclusive.
                        index = UnityEngine.Random.Range(0, (int)stage[stageNum, 6] + 1);
                    }
                    while (index == lastSpawnItem);
                }
                while (playerCtrl.tr.GetChild(0).GetChild(3).GetComponent<FakeRacketCtrl>().isShukuchiOn && index == 13);
                    // The rolled z becomes the y coordinate, with depth fixed at -1.6; itemPos
                    // keeps the same pair as a Vector2.
                    Vector3 itemPosV3 = new Vector3(iX, iZ, -1.6f);
                    // 난이도에 따라 랜덤 오브젝트 생성
                        item.GetChild(index).gameObject.SetActive(true);
                        item.GetChild(index).position = itemPosV3;
                        isThereItem = true;
                        itemPos = new Vector2(iX, iZ);
                    lastSpawnItem = index;
            }
        }
        else
        {
            // While an item is out, or after the run ends, the count is held at 0, so it restarts
            // from zero after each item.
            numToSpawnItem = 0;
        }
    }
    /// <summary>
    /// Called when the item is gone, which lets SpawnItem count toward the next one.
    /// </summary>
    public void NoItem()
    {
        isThereItem = false;
    }
}
