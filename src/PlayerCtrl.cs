/*
 * Runs the player's HP, touch movement and poison. Start fixes the starting HP from ad state,
 * login state and equipment. Update then redraws HP each frame through DispHp, which detects
 * damage or healing by comparing with the previous frame's value, so other code only has to write
 * playerCurrHp. Touch drags move the player along x and releasing drifts it back to the centre.
 * Poison coroutines lower HP per tick until they end or the player dies.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCtrl : MonoBehaviour {

    public float playerInitHp;
    public float playerCurrHp;
    /// <summary>
    /// HP seen in the previous DispHp call; a difference from it triggers the hurt or heal effects.
    /// </summary>
    public float playerLastHp;
    private float hitAreaWidthNormal = 1.75f;
    private float hitAreaWidthRacket = 2.0f;
    public Transform tr;
    public Rigidbody2D rb;

    public Animator anim;
    private bool finRightMove;
    private bool finLeftMove;
    private Vector3 initTouchPos;
    public Vector3 deltaPos;
    public Text txtPlayerHp;

    public GameObject bloodPlayer;
    public SpriteRenderer hitArea;
    /// <summary>
    /// Frames of fade-in built up for the hit area; capped at 30 and drained by 5 per frame after
    /// release.
    /// </summary>
    private int hitAreaApeerFrame = 0;

    public bool isDeath = false;
    public StageMgr stageMgr;

    [SerializeField] GameObject poisonParticle;
    public AudioClip poisonSound;
    [SerializeField] public bool poisonState = false;
    /// <summary>
    /// Handles of running poison coroutines, kept so death can stop them all.
    /// </summary>
    List<Coroutine> poisons = new List<Coroutine>();

    public bool adsState;
    public bool googleState;
    void Awake()
    {
        tr = GetComponent<Transform>();
        rb = GetComponent<Rigidbody2D>();
        stageMgr = GameObject.Find("StageMgr").GetComponent<StageMgr>();
    }
    // Use this for initialization
    void Start()
    {
        adsState = GameObject.Find("GameAds").GetComponent<GameAdsState>().adsState;
        googleState=Singleton<GPGSMgr>.GetInstance.bLogin;
        // Base HP is 15, plus 5 if logged in, plus 10 more if the ads state was set; ads on and
        // logged in gives 30.
        if (adsState == true)
        {
            playerInitHp = 25f;
            if (googleState == true)
            {
                playerInitHp = 30f;
            }
        }
        else
        {
            playerInitHp = 15f;
            if (googleState)
            {
                playerInitHp = 20f;
            }
        }
        // Equipment 1 or 2 adds 10 HP and widens the hit area from 1.75 to 2.0, so ads, login and
        // racket together reach 40.
        if(PlayerPrefs.GetInt("Equipment")==1||PlayerPrefs.GetInt("Equipment") == 2)// 라켓
        {
            playerInitHp += 10f;
            hitArea.transform.localScale = new Vector3(hitAreaWidthRacket, 0.5f, 1f);
        } else
        {
            hitArea.transform.localScale = new Vector3(hitAreaWidthNormal, 0.5f, 1f);
        }
        // Clears the shared ads flag after reading it, so the bonus applies only to the play that
        // follows it.
        GameObject.Find("GameAds").GetComponent<GameAdsState>().adsState = false;
        // Both are set equal so the first DispHp sees no change and shows no damage effect.
        playerCurrHp = playerInitHp;
        playerLastHp = playerCurrHp;
    }
    // Update is called once per frame
    void Update() {
        DispHp(playerCurrHp);
        AppearHitArea();
        // 스와이프 기반 인터페이스
       if (Input.touchCount > 0)
        {
            // Only the first finger moves the player, and not after death.
            if ((Input.GetTouch(0).fingerId == 0) && (!isDeath))
            {
            // The raycast uses 3D physics, so a touch over no 3D collider records no position and
            // moves nothing.
            Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
            RaycastHit hit;
            // 이동 명령이 입력될 때와 입력 중일 돼 각각 1번씩 호출됨
            if ((Input.GetTouch(0).phase == TouchPhase.Began) && Physics.Raycast(ray, out hit))
            {
                initTouchPos = hit.point;
            }
            // 터치 값이 입력되고 있는 동안 실행
            if ((Input.GetTouch(0).phase == TouchPhase.Moved) && Physics.Raycast(ray, out hit))
            {
                // 충돌한 위치 벡터를 저장
                Vector3 currPos = hit.point;
                // 마지막 위치 벡터와 현재 위치 벡터 간 차이 벡터 계산
                deltaPos = currPos - initTouchPos;
                // 마지막 위치 벡터를 현재 위치 벡터로 갱신.
                initTouchPos = currPos;
                // 오브젝트(캐릭터) 이동. deltaPos.x 나 deltaPos.y 둘 중 하나는 0이니까. 2차원 이동 가능
                    tr.position = new Vector3(Mathf.Clamp(tr.position.x + deltaPos.x * 1.3f, -17f, 17f), tr.position.y, 0f);

                    // Generate Animation
                    if ((deltaPos.x > 0.5f) && (!finRightMove))
                    {
                        // 거꾸로 됨
                        anim.SetTrigger("moveR");
                        // The flags make each trigger fire once per change of direction; a drag
                        // above 0.5 units right fires moveR only until a left drag or a still
                        // frame resets it.
                        finRightMove = true;
                        finLeftMove = false;
                    }
                    else if ((deltaPos.x < -0.5f) && (!finLeftMove))
                    {
                        anim.SetTrigger("moveL");
                        finLeftMove = true;
                        finRightMove = false;
                    }
                    else if (deltaPos.x == 0)
                    {
                        // A frame with no x movement resets both flags, so the same direction can
                        // fire again.
                        finRightMove = false;
                        finLeftMove = false;
                    }
            }
        
            }
            
        }

        else if (Input.touchCount == 0)
        {
        // 터치를 떼면 중앙을 향해 돌아감
            Vector3 deltaPosZ = new Vector3(Mathf.Clamp(-tr.position.x, -1f, 1f), 0f, 0f);
            // Steps toward x = 0 by at most 1 unit a frame: from 3.4 it goes 2.4, 1.4, 0.4, then
            // 0.
            tr.position += deltaPosZ;
        }
    }

    /// <summary>
    /// Compares currHp with playerLastHp to play hurt or heal feedback, then redraws the number and
    /// marks death once it rounds to zero.
    /// </summary>
    void DispHp(float currHp)
    {
        // currHp가 playerLastHp보다 작으면 hp 감소. 줄어드는 이펙트, 감소 알람
        if (currHp < playerLastHp)
        {
            StartCoroutine(ChangeTextColor(true));
            if (poisonState)
            {
                // The poison sprite shows while poisonState is set, which Poison keeps for one
                // frame past its last tick.
                bloodPlayer.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("blood/poison");
            }
            else
            {
                bloodPlayer.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("blood/blood");
            }
            bloodPlayer.SetActive(true);
            SoundMgr.instance.PlaySoundEffect(1.0f, tr.GetChild(0).GetComponent<PlayerAnimCtrl>().getDmgSound);
            SoundMgr.instance.Vibrate();
        }
        // currHp가 playerLastHp보다 크면 hp 회복 이펙트
        else if(currHp > playerLastHp)
        {
            StartCoroutine(ChangeTextColor(false));
        }

        playerLastHp = currHp;

        // Rounded up, so any HP above 0 shows at least 1; 0.3 shows as 01, and death only triggers
        // at 0 or below.
        float currHpInText = Mathf.Ceil(currHp);
        // Pads to two digits, so 7 shows as 07.
        txtPlayerHp.text = String.Format("{0:00}", currHpInText);
        if ((currHpInText <= 0) && (!isDeath))
        {
            // Stops every poison so no more ticks land after death; isDeath keeps this block from
            // running twice.
            foreach (Coroutine poison in poisons) StopCoroutine(poison);
            isDeath = true;
            currHpInText = 0;
            txtPlayerHp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fades the hit area in by 0.01 alpha per touched frame for up to 30 frames (0.3). It fades
    /// out by 0.05 per frame while the counter drops by 5, so a full fade-in clears in 6 frames.
    /// </summary>
    void AppearHitArea()
    {
        // 터치중이면 진해진다
        if ((Input.touchCount > 0)&&(Input.GetTouch(0).fingerId == 0)&&(hitAreaApeerFrame<30))
        {
            hitArea.color += new Color(0, 0, 0, 0.01f);
            hitAreaApeerFrame ++;
        }
        // 터치를 때면 연해진다 on frame에 비례해
        else if((Input.touchCount==0)&&(hitAreaApeerFrame>0))
        {
            hitArea.color -= new Color(0, 0, 0, 0.05f);
            hitAreaApeerFrame -= 5;
        }
    }

    /// <summary>
    /// Flashes the HP text red on damage or green on healing for 0.25 scaled seconds, then leaves
    /// it white at 0.1 alpha.
    /// </summary>
    IEnumerator ChangeTextColor(bool isDmaged)
    {
        float tmpAlpha = 0.1f;
        // 시간에 따라 사라지고 다시 나타나기
        if (isDmaged)
        {
            txtPlayerHp.color = new Color(1, 0, 0, 1);
            yield return new WaitForSeconds(0.25f);
            txtPlayerHp.color = new Color(1, 1, 1, tmpAlpha);
        }
        else
        {
            txtPlayerHp.color = new Color(0, 1, 0, 1);
            yield return new WaitForSeconds(0.25f);
            txtPlayerHp.color = new Color(1, 1, 1, tmpAlpha);
        }
    }
    /// <summary>
    /// Each call starts an independent poison and stores its handle, so several can run at once.
    /// </summary>
    public void StartPoison(int dmg, float tickTime, int tickNum)
    {
        poisonState = true;
        poisons.Add(StartCoroutine(Poison(dmg, tickTime, tickNum)));
        SoundMgr.instance.PlaySoundEffect(1.0f, poisonSound);
    }
    /// <summary>
    /// Waits tickTime before each tick, so dmg 2, tickTime 1 and tickNum 3 take 6 HP over 3
    /// seconds, each tick spawning a particle parented to the player.
    /// </summary>
    public IEnumerator Poison(int dmg, float tickTime, int tickNum)
    {
        while(tickNum > 0)
        {
            yield return new WaitForSeconds(tickTime);
            GameObject poisnptcl = Instantiate(poisonParticle, tr.position, Quaternion.identity);
            poisnptcl.transform.parent = this.tr;
            playerCurrHp -= dmg;
            tickNum--;
        }
        // 마지막 틱의 독 스프라이트를 DispHp가 표시한 뒤 해제
        yield return null;
        poisonState = false;
    }
}
