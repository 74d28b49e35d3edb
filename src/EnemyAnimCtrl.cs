/*
 * Plays a stage's enemy intro and death sequences by switching between child objects indexed 0, 1
 * and 2 and driving per-stage camera moves and animator triggers. OnEnable hides every child and
 * either runs Intro or, when there are no children, calls StageStart directly. Intro waits for the
 * player intro flag, plays child 0, then starts the ball and swaps to child 1. Update polls the
 * parent EnemyCtrl's isDeath and starts Death once; Death swaps to child 2, destroys the ball
 * objects, stores a stage-clear value under "PSCN", fades the camera and reports victory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAnimCtrl : MonoBehaviour {

    Transform tr;
    StageMgr stageMgr;
    Ball ball;

    private Animator childAnim;
    /// <summary>
    /// Set true only at the end of Intro; nothing in this class sets it back to false.
    /// </summary>
    public bool isIntroFin;

    [SerializeField]
    private AudioClip introSound;
    [SerializeField]
    private AudioClip[] deathSounds;
    [SerializeField]
    public AudioClip getDmgSound;
    public AudioClip hp0Sound;

    public GameObject inGameUi;

    /// <summary>
    /// Latch that keeps Update from starting Death again on every frame while isDeath stays true;
    /// Intro clears it.
    /// </summary>
    private bool isStartDeathAnim;

    public int playerStageClearNum;

    /// <summary>
    /// Looked up by name in OnEnable and destroyed when Death begins, so no ball stays in play
    /// during the death sequence.
    /// </summary>
    GameObject fakeBalls;
    GameObject factBalls;

    // Use this for initialization
    void Start () {
        inGameUi = GameObject.Find("InGameUI");
        
    }

    void OnEnable () {

        fakeBalls = GameObject.Find("FakeBallPoolMgr");
        factBalls = GameObject.Find("Ball");

        tr = GetComponent<Transform>();
        ball = GameObject.FindGameObjectWithTag("Ball").GetComponent<Ball>();
        stageMgr = GameObject.Find("StageMgr").GetComponent<StageMgr>();

        // Every child starts hidden; Intro and Death show only the child each phase needs.
        if (tr.childCount > 0)
        {
            for (int i = 0; i < tr.childCount; i++)
            {
                tr.GetChild(i).gameObject.SetActive(false);
            }

            StartCoroutine(Intro());
        }else
        {
            // With no children there is no intro to play, so the stage starts at once.
            stageMgr.StageStart();
        }
    }

    void Update()
    {
        // isDeath is set by EnemyCtrl.GameWin and cleared at the end of Death; the latch below
        // keeps it to one Death per intro.
        if (GetComponentInParent<EnemyCtrl>().isDeath)
        {
            if (!isStartDeathAnim)
            {
                StartCoroutine(Death());
                isStartDeathAnim = true;
            }
        }
    }

    // 인트로 애니메이션
    IEnumerator Intro()
    {
        yield return null;

        tr.GetChild(0).gameObject.SetActive(true);

        // 내 오른쪽 코트 플레이어 인트로 애니메이션 큰 다음에
        yield return new WaitUntil(()=> stageMgr.isPlayedPlayerIntro);
        // 인트로 사운드
        if(introSound != null) SoundMgr.instance.PlayBGM(introSound);

        // The Animator on child 0 must exist, or SetTrigger below fails.
        childAnim = tr.GetChild(0).GetComponent<Animator>();

        float animLength = 0;

        // Each stage sets the camera move on the last child of child 0, the animation length, and
        // often a wait before the trigger. For stage 4, animLength is 20/7 ≈ 2.857, so "Play"
        // fires after 1 s and the ball starts ≈ 4.857 s later. An unlisted stage skips the camera
        // move, uses animLength 0 and waits only 2 s.
        switch (StageMgr.stageNum)
        {
            case 0:
                tr.GetChild(0).GetChild(tr.GetChild(0).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(80, 0f, 0.005f, 0.2f);
                animLength = 1.3f;
                break;
            case 1:
                tr.GetChild(0).GetChild(tr.GetChild(0).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(140, 0f, -0.01f, 0.1f);
                animLength = 1.3f;
                yield return new WaitForSeconds(1f);
                break;
            case 2:
                tr.GetChild(0).GetChild(tr.GetChild(0).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(140, 0f, -0.01f, 0.1f);
                animLength = 2f;
                yield return new WaitForSeconds(1f);
                break;
            case 3:
                tr.GetChild(0).GetChild(tr.GetChild(0).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(140, 0f, -0.01f, 0.1f);
                animLength = 1f;
                yield return new WaitForSeconds(1f);
                break;
            case 4:
                tr.GetChild(0).GetChild(tr.GetChild(0).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(100, 0f, -0.01f, 0.15f);
                animLength = 20f / 7f;
                yield return new WaitForSeconds(1f);
                break;
            case 5:
                tr.GetChild(0).GetChild(tr.GetChild(0).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(160, 0f, -0.01f, 0.1f);
                animLength = 2.2f;
                yield return new WaitForSeconds(1.8f);
                break;
            case 6:
                tr.GetChild(0).GetChild(tr.GetChild(0).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(140, 0f, -0.01f, 0.1f);
                animLength = 12 / 5f;
                yield return new WaitForSeconds(1f);
                break;
            case 7:
                tr.GetChild(0).GetChild(tr.GetChild(0).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(95, 0f, -0.003f, 0.1f);
                animLength = 2.5f;
                break;
            case 8:
                tr.GetChild(0).GetChild(tr.GetChild(0).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(160, 0f, -0.015f, 0.1f);
                animLength = 2.75f;
                yield return new WaitForSeconds(1.3f);
                break;
            case 9:
                tr.GetChild(0).GetChild(tr.GetChild(0).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(170, 0f, 0f, 0.2f);
                animLength = 3.2857143f;
                yield return new WaitForSeconds(3.2f);
                break;
            default:
                break;
        }

        // 인트로 애니메이션
        childAnim.SetTrigger("Play");

        // The extra 2 s holds the finished intro pose on screen before play begins.
        yield return new WaitForSeconds(animLength + 2f);

        ball.StartGameCoroutine(1f);

        // Child 1 is shown before child 0 is hidden, so the enemy is never missing for a frame.
        tr.GetChild(1).gameObject.SetActive(true);
        tr.GetChild(0).gameObject.SetActive(false);

        isIntroFin = true;
        StageMgr.isReadyToStart = true;
        // Clearing the latch here lets the next isDeath start a new Death.
        isStartDeathAnim = false;
    }

    // 데스 애니메이션
    IEnumerator Death()
    {
        SoundMgr.instance.StopBGM();

        // Death reuses childAnim, so from here on it points at child 2's Animator, not the intro
        // one.
        childAnim = tr.GetChild(2).GetComponent<Animator>();

        tr.GetChild(1).gameObject.SetActive(false);
        tr.GetChild(2).gameObject.SetActive(true);

        Destroy(fakeBalls);
        Destroy(factBalls);

        float animLength = 0;
        float delayAnimPlayTime = 0f;

        // Per stage this sets the death camera move, the delay before the trigger and the
        // animation length, and writes a stage-clear number of stageNum + 1. Stage 2 waits 1 s,
        // fires "Play", then waits 1.3 + 1 s before the fade. An unlisted stage leaves "PSCN"
        // unchanged and waits no time before the trigger.
        switch (StageMgr.stageNum)
        {
            case 0:
                tr.GetChild(2).GetChild(tr.GetChild(2).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(600, 0.003f, 0.01f, -0.015f);
                animLength = 1.3f;
                delayAnimPlayTime = 2f;

                GameEngine.instance.playerStageClearNum = 1;
                // Mathf.Max keeps the stored value from going down. With 5 already stored,
                // clearing stage 1 computes Max(2, 5) and keeps 5.
                PlayerPrefs.SetInt("PSCN", Mathf.Max(GameEngine.instance.playerStageClearNum, PlayerPrefs.GetInt("PSCN")));
                break;
            case 1:
                tr.GetChild(2).GetChild(tr.GetChild(2).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(600, 0f, 0.003f, -0.01f);
                animLength = 1.3f;
                delayAnimPlayTime = 2f;

                GameEngine.instance.playerStageClearNum = 2;
                PlayerPrefs.SetInt("PSCN", Mathf.Max(GameEngine.instance.playerStageClearNum, PlayerPrefs.GetInt("PSCN")));
                break;
            case 2:
                tr.GetChild(2).GetChild(tr.GetChild(2).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(1.3f, 25, 0f, -0.04f, 0.08f);
                animLength = 1.3f;
                delayAnimPlayTime = 1f;

                GameEngine.instance.playerStageClearNum = 3;
                PlayerPrefs.SetInt("PSCN", Mathf.Max(GameEngine.instance.playerStageClearNum, PlayerPrefs.GetInt("PSCN")));
                break;
            case 3:
                tr.GetChild(2).GetChild(tr.GetChild(2).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(150, 0f, 0.0015f, -0.004f);
                animLength = 1.3f;
                delayAnimPlayTime = 1f;

                GameEngine.instance.playerStageClearNum = 4;
                PlayerPrefs.SetInt("PSCN", Mathf.Max(GameEngine.instance.playerStageClearNum, PlayerPrefs.GetInt("PSCN")));
                break;
            case 4:
                tr.GetChild(2).GetChild(tr.GetChild(2).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(2.5f, 10, 0f, 0f, 0.15f);
                animLength = 3f;
                delayAnimPlayTime = 1f;

                GameEngine.instance.playerStageClearNum = 5;
                PlayerPrefs.SetInt("PSCN", Mathf.Max(GameEngine.instance.playerStageClearNum, PlayerPrefs.GetInt("PSCN")));
                break;
            case 5:
                tr.GetChild(2).GetChild(tr.GetChild(2).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(600, 0f, -0.0005f, 0.005f);
                animLength = 2.5f;
                delayAnimPlayTime = 1f;

                GameEngine.instance.playerStageClearNum = 6;
                PlayerPrefs.SetInt("PSCN", Mathf.Max(GameEngine.instance.playerStageClearNum, PlayerPrefs.GetInt("PSCN")));
                break;
            case 6:
                tr.GetChild(2).GetChild(tr.GetChild(2).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(2.6f, 8, 0.07f, 0.1f, -0.35f);
                animLength = 3f;
                delayAnimPlayTime = 0.2f;

                GameEngine.instance.playerStageClearNum = 7;
                PlayerPrefs.SetInt("PSCN", Mathf.Max(GameEngine.instance.playerStageClearNum, PlayerPrefs.GetInt("PSCN")));
                break;
            case 7:
                tr.GetChild(2).GetChild(tr.GetChild(2).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(1.3f, 25, 0f, 0f, 0f);
                animLength = 3f;
                delayAnimPlayTime = 1f;

                GameEngine.instance.playerStageClearNum = 8;
                PlayerPrefs.SetInt("PSCN", Mathf.Max(GameEngine.instance.playerStageClearNum, PlayerPrefs.GetInt("PSCN")));
                break;
            case 8:
                tr.GetChild(2).GetChild(tr.GetChild(2).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(1000, 0f, 0f, 0.01f);
                animLength = 3f;
                delayAnimPlayTime = 1f;

                GameEngine.instance.playerStageClearNum = 9;
                PlayerPrefs.SetInt("PSCN", Mathf.Max(GameEngine.instance.playerStageClearNum, PlayerPrefs.GetInt("PSCN")));
                break;
            case 9:
                tr.GetChild(2).GetChild(tr.GetChild(2).childCount - 1).GetComponent<CameraZoomInOut>().CameraMoveCor(400, 0f, 0f, -0.005f);
                animLength = 5f;
                delayAnimPlayTime = 1f;

                GameEngine.instance.playerStageClearNum = 10;
                PlayerPrefs.SetInt("PSCN", Mathf.Max(GameEngine.instance.playerStageClearNum, PlayerPrefs.GetInt("PSCN")));
                break;
            default:
                break;
        }
                
        // Flushes the "PSCN" write to disk even when the default case changed nothing.
        PlayerPrefs.Save();

        yield return new WaitForSeconds(delayAnimPlayTime);

        childAnim.SetTrigger("Play");
        SoundMgr.instance.PlaySoundEffect(1f, hp0Sound);

        // Every clip in deathSounds is started in the same frame, so they overlap rather than play
        // in turn.
        for (int i = 0; i < deathSounds.Length; i++)
        {
            SoundMgr.instance.PlaySoundEffect(1f, deathSounds[i]);
        }

        yield return new WaitForSeconds(animLength + 1f);

        // Waits for the fade coroutine to finish, so "Stop" and the hiding of child 2 happen on a
        // faded screen.
        yield return StartCoroutine(tr.GetChild(2).GetChild(tr.GetChild(2).childCount - 1).GetComponent<CameraZoomInOut>().FadeInOutCamera(true));

        childAnim.SetTrigger("Stop");
        tr.GetChild(2).gameObject.SetActive(false);

        // Clearing isDeath here, while isStartDeathAnim stays true, keeps Update from starting
        // Death again.
        GetComponentInParent<EnemyCtrl>().isDeath = false;

        InGameUICtrl.instance.OnVictory();
    }
}
