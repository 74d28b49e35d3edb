/*
 * Drives the game's front-end menus, from the boot screens through title and stage select to the
 * hand-off into the loading scene. The state field moves through the opening screens, NONE to
 * COMPANY to INTRO to TITLE, in Update. Invoke calls and Time.time deadlines pace each step. Each
 * frame Update also redraws the stage-select popup and the stage markers from touchStage and
 * playerStageClearNum. Sound, vibration and equipment choices are saved in PlayerPrefs and copied
 * into SoundMgr. Store price buttons are filled once the IAP controller exists, and on Android the
 * back key closes whichever popup popupState names.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System;
using UnityEngine.Purchasing;

/// <summary>
/// Keeps one live instance in the static instance field; a second copy destroys its own GameObject
/// in Awake.
/// </summary>
public class GameEngine : MonoBehaviour
{
    //SingleTone Instance
    public static GameEngine instance = null;

    //iapMgr
    public IAPMgr iapMgr;
    float tellme;

    /// <summary>
    /// Boot-sequence step that Update switches on; it starts at NONE unless set in the inspector.
    /// </summary>
    public State state;         // 게임 상태
    /// <summary>
    /// Names the popup now open so the Android back key knows what to close; every open and close
    /// method below keeps it in step.
    /// </summary>
    public PopupState popupState;

    /// <summary>
    /// Runs before Start, so the intro panel and its animation are already showing on the first
    /// frame.
    /// </summary>
    void Awake()
    {

        if (instance == null)
        {
            // The 60 fps frame-rate cap is set only by the first instance to claim the singleton.
            instance = this;
            //프레임 고정
            Application.targetFrameRate = 60;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        // A scene object named GameAds must exist with a GameAdsState component, or this lookup
        // throws.
        gas = GameObject.Find("GameAds").GetComponent<GameAdsState>();
        //intro 활성화
        intro = gameObject.transform.FindChild("Canvas").FindChild("Pnl_Intro");
        intro.gameObject.SetActive(true);
        intro.GetComponent<Animator>().SetBool("Intro", true);
        // Drops the arrow to transparent almost at once so that ArrowFadeIn, 0.5 s later, can fade
        // it back in over 1 s.
        arrow.CrossFadeAlpha(0.0F, 0.02F, true);
        Invoke("ArrowFadeIn", 0.5F);
        // Backup timer only: Update in NONE schedules CompanyStep 0.1 s out, so by 5 s the state
        // has usually moved on and this call does nothing.
        Invoke("CompanyStep", 5.0F);
    }

    /// <summary>
    /// Caches the panels, applies the saved language and settings, then starts the sign-in and
    /// store coroutines. The panels are cached here because Update and the click handlers use them
    /// from the first frame onward.
    /// </summary>
    void Start()
    {
        //기기 간 진행 스테이지 동기화
        if (PlayerPrefs.GetInt("PSCN") > playerStageClearNum)
        {
            // Keeps the larger of the inspector value and the saved PSCN value. For example, saved
            // 3 and field 1 gives 3; saved 0 leaves the field alone.
            playerStageClearNum = PlayerPrefs.GetInt("PSCN");
        }
        //내부 변수 기본값으로 초기화
        companyCI = gameObject.transform.FindChild("Canvas").FindChild("Pnl_CI");
        companyCI.gameObject.SetActive(false);
        comAnim = companyCI.GetComponent<Animator>();
        title = gameObject.transform.FindChild("Canvas").FindChild("Pnl_Title");
        title.gameObject.SetActive(false);
        stage = gameObject.transform.FindChild("Canvas").FindChild("Pnl_Stage");
        stage.gameObject.SetActive(false);
        defence = gameObject.transform.FindChild("Canvas").FindChild("Pnl_Defence");
        defence.gameObject.SetActive(false);
        setting = stage.FindChild("Pnl_Settings");
        setting.gameObject.SetActive(false);
        quitPnl = stage.FindChild("Pnl_QUIT");
        quitPnl.gameObject.SetActive(false);
        // The store panel is found but not hidden; its visible tab images are chosen by the
        // language branch below.
        store = stage.FindChild("Pnl_STOREPOP");

        source = title.FindChild("Img_Play").GetComponent<AudioSource>();
        cameraAudio = gameObject.transform.FindChild("Main Camera").GetComponent<AudioSource>();

        // float.MaxValue marks a deadline as disarmed, because Time.time never reaches it;
        // TitleStep and the TITLE case arm these deadlines.
        timeSaved = float.MaxValue;
        timeSaved2 = float.MaxValue;
        timeSaved3 = float.MaxValue;
        isFirst = true;

        // Restores the saved equipment picture; a missing key reads as 0, which selects the
        // katana.
        OnClickEquipBtn(PlayerPrefs.GetInt("Equipment"));

        //언어 설정
        if (!Application.systemLanguage.Equals(SystemLanguage.Korean))
        {
            // Only one of the two subtitle graphics and one of the four store images stays
            // visible. The settings backgrounds are loaded from the Korean resource folder only
            // when the system language is Korean.
            subScript.gameObject.SetActive(true);
            subScriptKor.gameObject.SetActive(false);
            store.FindChild("Img_Watanabe").gameObject.SetActive(true);
            store.FindChild("Img_Hard").gameObject.SetActive(false);

            store.FindChild("Img_Watanabe_Kor").gameObject.SetActive(false);
            store.FindChild("Img_Hard_Kor").gameObject.SetActive(false);
            setting.FindChild("Background_sou").GetComponent<Image>().sprite = Resources.Load<Sprite>("settingwin");
            setting.FindChild("Background_set").GetComponent<Image>().sprite = Resources.Load<Sprite>("creditwin");
        }
        else  //한국어 설정시
        {
            subScript.gameObject.SetActive(false);
            subScriptKor.gameObject.SetActive(true);

            store.FindChild("Img_Watanabe_Kor").gameObject.SetActive(true);
            store.FindChild("Img_Hard_Kor").gameObject.SetActive(false);

            //Korean language images
            store.FindChild("Img_Watanabe").gameObject.SetActive(false);
            store.FindChild("Img_Hard").gameObject.SetActive(false);
            setting.FindChild("Background_sou").GetComponent<Image>().sprite = Resources.Load<Sprite>("Korean/settingwin_kor");
            setting.FindChild("Background_set").GetComponent<Image>().sprite = Resources.Load<Sprite>("Korean/creditwin_kor");
        }

        // Brings the intro overlays to full opacity; TitleStep later fades them out over 0.5 s.
        eyeMask.CrossFadeAlpha(1.0F, 0.1F, true);
        japScript.CrossFadeAlpha(1.0F, 0.1F, true);
        japScriptBlur.CrossFadeAlpha(1.0F, 0.1F, true);
        subScript.CrossFadeAlpha(1.0F, 0.1F, true);
        subScriptKor.CrossFadeAlpha(1.0F, 0.1F, true);

        PlayerPrefs.GetInt("bgm");
        PlayerPrefs.GetInt("sfx");
        //bgm on이 0
        //bgm off가 1
        if (PlayerPrefs.GetInt("bgm") == 1)
        {
            bgmSound = false;
            setting.FindChild("Background_sou").FindChild("Btn_BGMOnOff").GetComponent<Image>().sprite = Resources.Load<Sprite>("settings_off");
            bgmSource.volume = 0;
            SoundMgr.instance.IsBGMOn = false;
        }
        else if (PlayerPrefs.GetInt("bgm") == 0)
        {
            bgmSound = true;
            setting.FindChild("Background_sou").FindChild("Btn_BGMOnOff").GetComponent<Image>().sprite = Resources.Load<Sprite>("settings_on");
            // BGM plays at 0.3 volume when on; OnClickBGMSoundOnOff uses the same level.
            bgmSource.volume = 0.3F;

            SoundMgr.instance.IsBGMOn = true;
        }

        //sfx on이 0
        //sfx off가 1
        if (PlayerPrefs.GetInt("sfx") == 1)
        {
            effSound = false;
            setting.FindChild("Background_sou").FindChild("Btn_EFFOnOff").GetComponent<Image>().sprite = Resources.Load<Sprite>("settings_off");
            // Effect sound is muted on both the play-button source and the camera source, and
            // OnClickBtnSfx plays through the camera one.
            source.volume = 0;
            cameraAudio.volume = 0;

            SoundMgr.instance.IsSoundEffectOn = false;
        }
        else if (PlayerPrefs.GetInt("sfx") == 0)
        {
            effSound = true;
            setting.FindChild("Background_sou").FindChild("Btn_EFFOnOff").GetComponent<Image>().sprite = Resources.Load<Sprite>("settings_on");
            source.volume = 1F;
            cameraAudio.volume = 1F;
            SoundMgr.instance.IsSoundEffectOn = true;
        }

        // Vibration follows the same 0 = on, 1 = off rule and only sets the flag, the button
        // sprite and SoundMgr.
        if (PlayerPrefs.GetInt("vibration") == 1)
        {
            vibration = false;
            setting.FindChild("Background_sou").FindChild("Btn_VibrationOnOff").GetComponent<Image>().sprite = Resources.Load<Sprite>("settings_off");
            SoundMgr.instance.isVibrationOn = false;
        }
        else if (PlayerPrefs.GetInt("vibration") == 0)
        {
            vibration = true;
            setting.FindChild("Background_sou").FindChild("Btn_VibrationOnOff").GetComponent<Image>().sprite = Resources.Load<Sprite>("settings_on");
            SoundMgr.instance.isVibrationOn = true;
        }
        //기존 설정 완료

        //gpgs
        if (Singleton<GPGSMgr>.GetInstance.isFirstRun)
        {
            // Google Play Games setup runs once per launch; the isFirstRun flag on the GPGSMgr
            // singleton stops it from running again on later visits to this scene.
            StartCoroutine(GPGSInit());
            Singleton<GPGSMgr>.GetInstance.isFirstRun = false;
        }

        //업적 도전 불가능 상태로 초기화
        Singleton<AchievementMgr>.GetInstance.IsChallenging = false;

        //Button Initialize With IAP
        StartCoroutine(StoreButtonInitialize());
    }

    /// <summary>
    /// Fills the 12 store buttons: indices 0 to 5 belong to the watanabeBought purchase and 6 to 11
    /// to hardBought. A bought set shows the purchased sprite with an empty label and enables its
    /// equip button in settings; an unbought set shows the price sprite and the localized price.
    /// </summary>
    public IEnumerator StoreButtonInitialize()
    {
        // Waits until both IAP statics are set, because the unbought branches below read prices
        // from IAPMgr.storeController.
        yield return new WaitUntil(() => IAPMgr.storeController != null && IAPMgr.extensionProvider != null);

        if (PlayerPrefs.GetInt("watanabeBought") == 1)
        {
            setting.FindChild("Background_sou").FindChild("Img_EquipmentSelect").FindChild("Btn_Watanabe").gameObject.SetActive(true);
            for (int i = 0; i < 6; i++)
            {
                storePurchaseButtons[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("store_weapon_pricebutton_purchased");
                storePurchaseButtons[i].transform.GetChild(0).GetComponent<Text>().text = string.Empty;
            }
        }
        else
        {
            setting.FindChild("Background_sou").FindChild("Img_EquipmentSelect").FindChild("Btn_Watanabe").gameObject.SetActive(false);
            for (int i = 0; i < 6; i++)
            {
                SpriteState state = new SpriteState();
                state.pressedSprite = Resources.Load<Sprite>("store_pricebutton1");

                storePurchaseButtons[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("store_pricebutton");
                storePurchaseButtons[i].spriteState = state;
                // The price text comes from the product with id watanab; the hard set below uses
                // id hard.
                storePurchaseButtons[i].transform.GetChild(0).GetComponent<Text>().text = IAPMgr.storeController.products.WithID("watanab").metadata.localizedPriceString;
            }
        }
        if (PlayerPrefs.GetInt("hardBought") == 1)
        {
            setting.FindChild("Background_sou").FindChild("Img_EquipmentSelect").FindChild("Btn_Hard").gameObject.SetActive(true);
            for (int i = 6; i < 12; i++)
            {
                storePurchaseButtons[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("store_weapon_pricebutton_purchased");
                storePurchaseButtons[i].transform.GetChild(0).GetComponent<Text>().text = string.Empty;
            }
        }
        else
        {
            setting.FindChild("Background_sou").FindChild("Img_EquipmentSelect").FindChild("Btn_Hard").gameObject.SetActive(false);
            for (int i = 6; i < 12; i++)
            {
                SpriteState state = new SpriteState();
                state.pressedSprite = Resources.Load<Sprite>("store_pricebutton1");

                storePurchaseButtons[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("store_pricebutton");
                storePurchaseButtons[i].spriteState = state;
                storePurchaseButtons[i].transform.GetChild(0).GetComponent<Text>().text = IAPMgr.storeController.products.WithID("hard").metadata.localizedPriceString;
            }
        }
        // Re-applies the saved equipment after the equip buttons have been shown or hidden.
        OnClickEquipBtn(PlayerPrefs.GetInt("Equipment"));
    }

    /// <summary>
    /// Waits 1 s after initializing so the platform's authentication state has a chance to settle.
    /// If the user is not authenticated but signed in on an earlier run (GoogleSignedIn == 1), it
    /// tries to log in again.
    /// </summary>
    IEnumerator GPGSInit()
    {
        Singleton<GPGSMgr>.GetInstance.InitializeGPGS();

        yield return new WaitForSeconds(1.0f);

        if (!UnityEngine.Social.localUser.authenticated)
        {
            IsSignedIn = false;
            if(PlayerPrefs.GetInt("GoogleSignedIn") == 1)
            {
                Singleton<GPGSMgr>.GetInstance.LoginGPGS();
            }
        }
        else
        {
            IsSignedIn = true;
        }
    }

    protected bool isSignedIn;

    /// <summary>
    /// The setter also swaps the signed-out and signed-in panels, so every assignment updates the
    /// UI as well as the flag.
    /// </summary>
    public bool IsSignedIn
    {
        get
        {
            return isSignedIn;
        }
        set
        {
            isSignedIn = value;

            if (value)
            {
                beforeLogIn.SetActive(false);
                afterLogIn.SetActive(true);
            }
            else
            {
                beforeLogIn.SetActive(true);
                afterLogIn.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs the boot step for the current state, then redraws the stage-select popup and the stage
    /// markers, then handles the Android back key. The redraw runs every frame whatever the state.
    /// </summary>
    void Update()
    {
        //Signin관련 추가 UpdatePart
        

        if(!Singleton<GPGSMgr>.GetInstance.bLogin)
        {
            // Update rewrites IsSignedIn every frame from GPGSMgr.bLogin, so a value set anywhere
            // else lasts until the next frame at most.
            IsSignedIn = false;
        }
        else
        {
            IsSignedIn = true;
        }
        //Signin관련 추가 UpdatePart
        switch (state)
        {
            case State.NONE:
                // Repeats each frame while in NONE; the first call that runs moves the state to
                // COMPANY, and the calls that follow find a different state and return.
                Invoke("CompanyStep", 0.1F);
                break;

            case State.COMPANY:
                IntroStep();
                break;

            case State.INTRO:
                // Each frame spent in INTRO queues another TitleStep 10 s out. Only the first one
                // to fire sees INTRO and acts; the rest return, and a click cancels every pending
                // one.
                Invoke("TitleStep", 10F);
                break;

            case State.TITLE:
                // Three deadlines play out one after another. For example, TitleStep at t = 12
                // arms timeSaved at 13.5, when the BGM starts and the eye mask fades. timeSaved2
                // is then 14.5, when the title animation starts, and timeSaved3 is 20.0, when the
                // eye mask is hidden.
                if (isFirst)
                {
                    if (Time.time >= timeSaved)
                    {
                        bgmSource.Play();
                        intro.gameObject.SetActive(false);
                        eyeMask.CrossFadeAlpha(0.0F, 1.5F, true);
                        // isFirst stays false from here on, so a later return to TITLE through
                        // BackBtn does not replay the BGM or the mask fade.
                        isFirst = false;
                        timeSaved2 = Time.time + 1.0F;
                    }
                }
                if (Time.time >= timeSaved2)
                {
                    title.GetComponent<Animator>().SetBool("titleAnim", true);
                    // Disarming each deadline after it fires keeps its block from running again on
                    // every later frame.
                    timeSaved2 = float.MaxValue;
                    timeSaved3 = Time.time + 5.5F;
                }
                if(Time.time >= timeSaved3)
                {
                    timeSaved3 = float.MaxValue;
                    eyeMask.gameObject.SetActive(false);
                }
                //인게임에서 Back버튼을 눌러 TITLE State로 돌아왔을 시에 false로 원위치
                gameObject.transform.FindChild("Canvas").GetComponent<Animator>().SetBool("Retouch", false);
                break;

            case State.INGAME:
                break;
        }

        //인트로 화면에서 마우스 클릭시 바로 타이틀 화면으로 넘어감
        if (IsInvoking("TitleStep") && Input.GetMouseButtonDown(0))
        {
            // Cancels every queued TitleStep, not just one, then runs the step at once so a tap
            // skips the rest of the intro wait.
            CancelInvoke("TitleStep");
            TitleStep();
        }
        //stagePopUpScreen Update
        string stageNum = string.Format("{0:00}", touchStage + 1);

        // The popup is unlocked when the chosen index is at most the saved progress. For example,
        // progress 2 unlocks touchStage 0 to 2 and locks touchStage 3.
        if (playerStageClearNum >= touchStage)
            stage.FindChild("Pnl_POP").FindChild("Img_Lock").gameObject.SetActive(false);
        else
            stage.FindChild("Pnl_POP").FindChild("Img_Lock").gameObject.SetActive(true);

        // touchStage 0 gives "01", so the label reads Stage 01 and the background sprite is
        // stage01, or Korean/stage01 on a Korean system.
        stage.FindChild("Pnl_POP").FindChild("Txt_StageNum").GetComponent<Text>().text = "Stage " + stageNum;



        if (!Application.systemLanguage.Equals(SystemLanguage.Korean))
        {
            stage.FindChild("Pnl_POP").FindChild("Img_Background").GetComponent<Image>().sprite = Resources.Load<Sprite>("stage" + stageNum);
        }
        else //한국어 설정시
        {
            stage.FindChild("Pnl_POP").FindChild("Img_Background").GetComponent<Image>().sprite = Resources.Load<Sprite>("Korean/" + "stage" + stageNum);
        }

        // Marks stage objects Stage1 up to Stage(progress+1): earlier stages get a tombstone, and
        // the current one gets the stay, arrow and image markers. For example, progress 2 gives
        // tombstones on Stage1 and Stage2 and markers on Stage3; from 10 on, no current marker is
        // drawn.
        for (int i = 0; i <= playerStageClearNum; ++i)
        {
            //stage배열에 맞기 위해 a는 i + 1로 함
            string a = "Stage" + (i + 1);
            if (i == playerStageClearNum)
            {
                if (i < 10)
                {
                    stage.FindChild(a).FindChild("Img_Stay").gameObject.SetActive(true);
                    stage.FindChild(a).FindChild("Img_Arrow").gameObject.SetActive(true);
                    stage.FindChild(a).FindChild("Image").gameObject.SetActive(true);

                    stage.FindChild(a).FindChild("Tombstone").gameObject.SetActive(false);

                }
            }
            else
            {
                stage.FindChild(a).FindChild("Img_Stay").gameObject.SetActive(false);
                stage.FindChild(a).FindChild("Img_Arrow").gameObject.SetActive(false);
                stage.FindChild(a).FindChild("Image").gameObject.SetActive(false);
                stage.FindChild(a).FindChild("Tombstone").gameObject.SetActive(true);
            }
        }

        switch (storeState)
        {
            case StoreState.HEART:
                break;

            case StoreState.RACKET:
                break;
        }
        // The back key is read only on Android. Each popup case closes that popup, and with
        // nothing open it asks to quit; in the quit dialog it cancels instead.
        if (Application.platform.Equals(RuntimePlatform.Android))
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                switch (popupState)
                {
                    case PopupState.nextStage:
                        
                            ClosePopup();
                            OnClickBtnSfx();
                            popupState = PopupState.none;
                        
                        break;
                    case PopupState.store:
                            StorePOPExit();
                            OnClickBtnSfx();
                            popupState = PopupState.none;
                        break;

                    case PopupState.settings:
                            DownMenuClose();
                            OnClickBtnSfx();
                            popupState = PopupState.none;
                        break;
                    case PopupState.google:
                            GoogleExit();
                            OnClickBtnSfx();
                            popupState = PopupState.none;
                        break;

                    case PopupState.none:
                        OnHitEscape();
                        OnClickBtnSfx();
                        break;

                    case PopupState.quit:
                        CancelEscape();
                        OnClickBtnSfx();
                        break;

                }
            }
        }
    }

    void ArrowFadeIn()
    {
        Debug.Log("arrow?");
        arrow.CrossFadeAlpha(1.0F, 1F, true);
    }

    /// <summary>
    /// Acts only from NONE, so the many queued calls that follow have no effect.
    /// </summary>
    void CompanyStep()
    {
        //첫 시작화면 (회사 CI)
        if (state == State.NONE)
            state = State.COMPANY;
    }

    /// <summary>
    /// Called each frame in COMPANY and acts once: it shows the title with its scroll animation
    /// off, hides the company panel and moves to INTRO.
    /// </summary>
    void IntroStep()
    {
        //다음 시작화면: 타이틀 이미지를 먼저 띄움
        if (state == State.COMPANY)
        {
            title.gameObject.SetActive(true);
            title.GetComponent<Animator>().SetBool("titleAnim", false);
            companyCI.gameObject.SetActive(false);
            state = State.INTRO;
        }
    }

    /// <summary>
    /// Fades the intro overlays over 0.5 s and arms timeSaved for 1.5 s later; Update's TITLE case
    /// takes over from there.
    /// </summary>
    void TitleStep()
    {
        //Intro 페이드아웃 State 전환
        if (state == State.INTRO)
        {
            state = State.TITLE;

            //인트로 화면 페이드 아웃
            intro.GetComponent<Image>().CrossFadeAlpha(0.0F, 0.5F, true);
            japScript.CrossFadeAlpha(0.0F, 0.5F, true);
            japScriptBlur.CrossFadeAlpha(0.0F, 0.5F, true);
            subScript.CrossFadeAlpha(0.0F, 0.5F, true);
            arrow.CrossFadeAlpha(0.0F, 0.5F, true);
            subScriptKor.CrossFadeAlpha(0.0F, 0.5F, true);

            // Stops a pending arrow fade-in from making the arrow visible again after this
            // fade-out.
            CancelInvoke("ArrowFadeIn");
            timeSaved = Time.time + 1.5f;
        }
    }

    //Play 버튼 클릭 시 Stage화면으로 출력
    public void OnClickPlayBtn()
    {
        // Skips the click sound if the source is already playing, so repeated taps do not stack
        // it.
        if (!source.isPlaying)
        {
            source.PlayOneShot(clip);
        }
        // Writes pending PlayerPrefs changes to storage before the stage screen opens.
        PlayerPrefs.Save();
        stage.gameObject.SetActive(true);
        title.FindChild("Img_Play").GetComponent<Animator>().SetBool("ClickPlay", true);
        // Waits 0.6 s so the play-button animation can run before the canvas switches to the stage
        // view.
        Invoke("IntoStage", 0.6f);
    }

    /// <summary>
    /// Setting timeSaved to now lets the first TITLE deadline fire on the next frame, so skipping
    /// starts the BGM at once.
    /// </summary>
    public void OnClickSkipBtn()
    {
        intro.gameObject.SetActive(false);
        title.gameObject.SetActive(true);
        state = State.TITLE;
        timeSaved = Time.time;
    }

    public void DownMenuClose()
    {
        setting.gameObject.SetActive(false);
        popupState = PopupState.none;
    }

    void IntoStage()
    {
        //터치 모션 true
        gameObject.transform.FindChild("Canvas").GetComponent<Animator>().SetBool("Touch", true);
        //한번 터치 후 타이틀 이미지 자동 스크롤 정지 false
        title.GetComponent<Animator>().SetBool("titleAnim", false);
    }

    /// <summary>
    /// Reverses both animator flags set by OnClickPlayBtn and IntoStage, then returns to TITLE.
    /// isFirst is false by then, so only the TITLE deadlines that are still armed will fire.
    /// </summary>
    public void BackBtn()
    {
        title.FindChild("Img_Play").GetComponent<Animator>().SetBool("ClickPlay", false);
        gameObject.transform.FindChild("Canvas").GetComponent<Animator>().SetBool("Touch", false);
        ReTitle();
    }

    void ReTitle()
    {
        //Title로 기본화면 전환
        state = State.TITLE;
    }

    /// <summary>
    /// Profile details are fetched only if already logged in; otherwise the panel shows its
    /// signed-out content.
    /// </summary>
    public void GooglePop()
    {
        popupState = PopupState.google;
        pnlGoogle.SetActive(true);
        if(Singleton<GPGSMgr>.GetInstance.bLogin)
        {
            StartCoroutine(GetInfo());
        }
    }

    public void GoogleExit()
    {
        popupState = PopupState.none;
        pnlGoogle.SetActive(false);
    }

    public void StorePOP()
    {
        stage.FindChild("Pnl_STOREPOP").gameObject.SetActive(true);
        popupState = PopupState.store;
    }

    public void StorePOPExit()
    {
        stage.FindChild("Pnl_STOREPOP").gameObject.SetActive(false);
        popupState = PopupState.none;
    }

    public void ShowPopup()
    {
        stage.FindChild("Pnl_POP").gameObject.SetActive(true);
        popupState = PopupState.nextStage;
    }

    public void ClosePopup()
    {
        stage.FindChild("Pnl_POP").gameObject.SetActive(false);
        popupState = PopupState.none;
    }

    public void SettingsPopup()
    {
        setting.gameObject.SetActive(true);
        popupState = PopupState.settings;
    }

    /// <summary>
    /// Hides this object's camera and canvas before loading the scene, so they do not stay on
    /// screen while it loads.
    /// </summary>
    public void IntoGame()
    {
        popupState = PopupState.none;
        gameObject.transform.FindChild("Main Camera").gameObject.SetActive(false);
        gameObject.transform.FindChild("Canvas").gameObject.SetActive(false);
        SceneManager.LoadScene("scLoding");
    }

    //광고 결과 처리
    void HandleShowResult(ShowResult result)
    {
        // Only a finished ad enters the game, with adsState true; skipped or failed ads set it
        // false and leave the player on the stage screen.
        switch (result)
        {
            case ShowResult.Finished:
                gas.adsState = true;
                IntoGame();
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                gas.adsState = false;
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                gas.adsState = false;
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    /// <summary>
    /// Does nothing unless the rewardedVideo placement is ready; the result comes back later
    /// through HandleShowResult.
    /// </summary>
    public void AdsInToGame()
    {
        //디버그 버튼 광고 버튼 만들어 놓음
        if (Advertisement.IsReady("rewardedVideo"))
        {

            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    //설정창의 켜짐 꺼짐을 설정해줌
    public void OnClickBGMSoundOnOff()
    {
        // Toggles the flag, the button sprite, the saved value (0 on, 1 off), the BGM volume (0.3
        // or 0) and SoundMgr together, so they stay in line with what Start reads back.
        if (!bgmSound)
        {
            bgmSound = true;
            setting.FindChild("Background_sou").FindChild("Btn_BGMOnOff").GetComponent<Image>().sprite = Resources.Load<Sprite>("settings_on");
            PlayerPrefs.SetInt("bgm", 0);
            bgmSource.volume = 0.3F;
            SoundMgr.instance.IsBGMOn = true;
        }
        else
        {
            bgmSound = false;
            setting.FindChild("Background_sou").FindChild("Btn_BGMOnOff").GetComponent<Image>().sprite = Resources.Load<Sprite>("settings_off");
            PlayerPrefs.SetInt("bgm", 1);
            bgmSource.volume = 0;
            SoundMgr.instance.IsBGMOn = false;
        }
    }

    public void OnClickEFFSoundOnOff()
    {
        // Same toggle as BGM, but for effects both audio sources go to 1 or 0, so the play-button
        // click is muted too.
        if (!effSound)
        {
            effSound = true;
            SoundMgr.instance.IsSoundEffectOn = true;
            setting.FindChild("Background_sou").FindChild("Btn_EFFOnOff").GetComponent<Image>().sprite = Resources.Load<Sprite>("settings_on");
            PlayerPrefs.SetInt("sfx", 0);
            source.volume = 1;
            cameraAudio.volume = 1;
        }
        else
        {
            effSound = false;
            SoundMgr.instance.IsSoundEffectOn = false;
            setting.FindChild("Background_sou").FindChild("Btn_EFFOnOff").GetComponent<Image>().sprite = Resources.Load<Sprite>("settings_off");
            PlayerPrefs.SetInt("sfx", 1);
            source.volume = 0;
            cameraAudio.volume = 0;
        }
    }
    public void OnClickVibrationOnOff()
    {
        // Saves 0 for on and 1 for off, matching the read in Start.
        if (!vibration)
        {
            vibration = true;
            PlayerPrefs.SetInt("vibration", 0);
            setting.FindChild("Background_sou").FindChild("Btn_VibrationOnOff").GetComponent<Image>().sprite = Resources.Load<Sprite>("settings_on");
            SoundMgr.instance.isVibrationOn = true;
        }
        else
        {
            vibration = false;
            PlayerPrefs.SetInt("vibration", 1);
            setting.FindChild("Background_sou").FindChild("Btn_VibrationOnOff").GetComponent<Image>().sprite = Resources.Load<Sprite>("settings_off");
            SoundMgr.instance.isVibrationOn = false;
        }
    }


    //상점에 하트 선택시
    public void OnClickStoreLife()
    {
        // Selects the HEART tab and shows only its image for the current language; the other three
        // store images are hidden.
        storeState = StoreState.HEART;
        if (!Application.systemLanguage.Equals(SystemLanguage.Korean))
        {
            store.FindChild("Img_Watanabe").gameObject.SetActive(true);
            store.FindChild("Img_Hard").gameObject.SetActive(false);

            store.FindChild("Img_Watanabe_Kor").gameObject.SetActive(false);
            store.FindChild("Img_Hard_Kor").gameObject.SetActive(false);
        }
        else //Korean language selected
        {
            //Korean language images
            //Heart Panel and descs.
            store.FindChild("Img_Watanabe_Kor").gameObject.SetActive(true);
            store.FindChild("Img_Hard_Kor").gameObject.SetActive(false);

            store.FindChild("Img_Watanabe").gameObject.SetActive(false);
            store.FindChild("Img_Hard").gameObject.SetActive(false);
        }
    }

    //상점에 재료랑 검 선택시
    public void OnClickStoreWeapon()
    {
        // Selects the RACKET tab; exactly one of the four store images ends up visible.
        storeState = StoreState.RACKET;
        if (!Application.systemLanguage.Equals(SystemLanguage.Korean))
        {
            store.FindChild("Img_Watanabe").gameObject.SetActive(false);
            store.FindChild("Img_Hard").gameObject.SetActive(true);

            store.FindChild("Img_Watanabe_Kor").gameObject.SetActive(false);
            store.FindChild("Img_Hard_Kor").gameObject.SetActive(false);
        }
        else
        {
            //Korean language images
            store.FindChild("Img_Watanabe_Kor").gameObject.SetActive(false);
            store.FindChild("Img_Hard_Kor").gameObject.SetActive(true);

            store.FindChild("Img_Watanabe").gameObject.SetActive(false);
            store.FindChild("Img_Hard").gameObject.SetActive(false);
        }
    }

    //설정창에서 사운드 설정창 활성화
    public void OnClickSetSound()
    {
        setting.FindChild("Background_sou").gameObject.SetActive(true);
        setting.FindChild("Background_set").gameObject.SetActive(false);
    }

    public void WatanabeURLBtn()
    {
        Application.OpenURL("https://www.wilson.com/en-us/explore/tennis/federer-pro-staff");
    }

    public void HardURLBtn()
    {
        Application.OpenURL("http://shop.head.com/en/tennis/racquets/graphene-xt-instinct-mp-6.html");
    }

    //설정창에서 크레딧 설정창 활성화
    public void OnClickSetCredit()
    {
        setting.FindChild("Background_set").gameObject.SetActive(true);
        setting.FindChild("Background_sou").gameObject.SetActive(false);
    }

    //설정창 활성화
    public void OnClickSettingBtn()
    {
        setting.gameObject.SetActive(true);
    }

    public void OnClickBtn02()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio");
    }

    public void OnClickBtn03()
    {
    }

    public void OnClickShowAds()
    {
    }
    //각 스테이지로 갈 수 있는 버튼 함수
    public void OnCLickStage01()
    {
        // Stage buttons keep touchStage and StageMgr.stageNum on the same zero-based index. Update
        // reads touchStage to fill the popup, and firstStageButton shows only for the first stage.
        touchStage = 0;
        StageMgr.stageNum = 0;
        firstStageButton.SetActive(true);

    }

    public void OnCLickStage02()
    {
        touchStage = 1;
        StageMgr.stageNum = 1;
        firstStageButton.SetActive(false);
    }

    public void OnCLickStage03()
    {
        touchStage = 2;
        StageMgr.stageNum = 2;
        firstStageButton.SetActive(false);
    }

    public void OnCLickStage04()
    {
        touchStage = 3;
        StageMgr.stageNum = 3;
        firstStageButton.SetActive(false);
    }

    public void OnCLickStage05()
    {
        touchStage = 4;
        StageMgr.stageNum = 4;
        firstStageButton.SetActive(false);
    }

    public void OnCLickStage06()
    {
        touchStage = 5;
        StageMgr.stageNum = 5;
        firstStageButton.SetActive(false);
    }

    public void OnCLickStage07()
    {
        touchStage = 6;
        StageMgr.stageNum = 6;
        firstStageButton.SetActive(false);
    }

    public void OnCLickStage08()
    {
        touchStage = 7;
        StageMgr.stageNum = 7;
        firstStageButton.SetActive(false);
    }

    public void OnCLickStage09()
    {
        touchStage = 8;
        StageMgr.stageNum = 8;
        firstStageButton.SetActive(false);
    }


    public void OnCLickStage10()
    {
        touchStage = 9;
        StageMgr.stageNum = 9;
        firstStageButton.SetActive(false);
    }

    public void OnClickBtnSfx()
    {
        // Uses the camera source, so button clicks follow the effect setting.
        if (effSound)
        {
            cameraAudio.PlayOneShot(btnSound);
        }
    }

    //플레이어가 선택한 스테이지
    public int touchStage;

    //플레이어가 깬 마지막 스테이지
    public int playerStageClearNum;


    //뒤로가기 키 핸들러

    public void OnHitEscape()
    {
        // Opening the quit panel sets popupState to quit, so a second back press goes to
        // CancelEscape instead of opening it again.
        quitPnl.gameObject.SetActive(true);
        popupState = PopupState.quit;
    }
    public void CancelEscape()
    {
        quitPnl.gameObject.SetActive(false);
        popupState = PopupState.none;
    }
    public void QuitApp()
    {
        Application.Quit();
    }

    //google play service 인증시 필요 User 여부/계정 정보 등을 받아옴
    #region google play service
    public void OnSignInBtn()
    {
        // Starts the login and, in the same tap, the coroutine that waits for it to finish before
        // filling in the profile.
        Singleton<GPGSMgr>.GetInstance.LoginGPGS();
        StartCoroutine(GetInfo());
    }

    public void OnSignOutBtn()
    {
        Singleton<GPGSMgr>.GetInstance.LogoutGPGS();
    }

    /// <summary>
    /// Polls once per frame until login succeeds, then sets the upper-cased name. It then polls
    /// again until a profile image is available. If login never succeeds, the coroutine keeps
    /// waiting.
    /// </summary>
    IEnumerator GetInfo()
    {
        Debug.Log("Getting info...");

        do
        {
            yield return null;
        } while (!Singleton<GPGSMgr>.GetInstance.bLogin);

        accName.text = "YOU'RE SIGNED IN AS\n" + Singleton<GPGSMgr>.GetInstance.GetNameGPGS().ToUpper();

        while (Singleton<GPGSMgr>.GetInstance.GetImageGPGS() == null)
            yield return null;

        accImage.texture = Singleton<GPGSMgr>.GetInstance.GetImageGPGS();
    }

    public void OnClickAchievementBtn()
    {
        UnityEngine.Social.ShowAchievementsUI();
    }

    public void OnClickLeaderBoardBtn()
    {
        UnityEngine.Social.ShowLeaderboardUI();
    }
    #endregion

    //상점에서 weapon 구매시 아이템 구분용
    public void OnClickBuyBtn(string productId)
    {
        iapMgr.BuyProductID(productId);
    }

    //equipment equip 버튼
    //PlayerPrefs "Equipment"에 저장: 0:katana, 1:watanabe, 2:hard
    public void OnClickEquipBtn(int index)
    {
        switch (index)
        {
            //case 0: katana 선택시
            case 0:
                if (!Application.systemLanguage.Equals(SystemLanguage.Korean))
                {
                    settingEquipmentImage.sprite = Resources.Load<Sprite>("settings_katana_on");
                }
                else //Korean language selected
                {
                    settingEquipmentImage.sprite = Resources.Load<Sprite>("Korean/kor_settings_katana_on");
                }
                PlayerPrefs.SetInt("Equipment", 0);
                break;
            //case 1: watanabe 선택시
            case 1:
                if (!Application.systemLanguage.Equals(SystemLanguage.Korean))
                {
                    settingEquipmentImage.sprite = Resources.Load<Sprite>("settings_watanabe_on");
                }
                else //Korean language selected
                {
                    settingEquipmentImage.sprite = Resources.Load<Sprite>("Korean/kor_settings_watanabe_on");
                }
                PlayerPrefs.SetInt("Equipment", 1);
                break;
            //case 2: hard 선택시
            case 2:
                if (!Application.systemLanguage.Equals(SystemLanguage.Korean))
                {
                    settingEquipmentImage.sprite = Resources.Load<Sprite>("settings_hard_on");
                }
                else //Korean language selected
                {
                    settingEquipmentImage.sprite = Resources.Load<Sprite>("Korean/kor_settings_hard_on");
                }
                PlayerPrefs.SetInt("Equipment", 2);
                break;
        }
    }

    #region States

    /// <summary>
    /// Values run in boot order; INGAME has no per-frame work in Update.
    /// </summary>
    public enum State
    {
        NONE, COMPANY, INTRO, TITLE, INGAME
    }

    /// <summary>
    /// One value per popup that the back key can close, plus none and quit.
    /// </summary>
    public enum PopupState
    {
        none, nextStage, store, settings, google, quit
    }

    public enum StoreState
    {
        HEART, RACKET
    }
    #endregion

    //Time delay
    private float timeSaved = float.MaxValue;
    /// <summary>
    /// Armed 1 s after the BGM starts; it triggers the title animation.
    /// </summary>
    private float timeSaved2 = float.MaxValue;
    /// <summary>
    /// Armed 5.5 s after the title animation starts; it hides the eye mask.
    /// </summary>
    private float timeSaved3 = float.MaxValue;
    private float why;
    private Vector2 freestyle;

    /// <summary>
    /// Lets the first TITLE deadline run once per load of this object.
    /// </summary>
    private bool isFirst = true;


    // 상태값 세부 설정 

    public bool bgmSound = true;

    public bool effSound = true;
    public bool vibration = true;
    public bool storeheart = true;

    public Graphic eyeMask;
    public Graphic japScript;
    public Graphic japScriptBlur;
    public Graphic subScript;
    public Graphic arrow;
    public Graphic subScriptKor;
    private Transform companyCI;
    private Animator comAnim;
    private Transform intro;
    private Transform title;
    private Transform stage;
    private Transform defence;
    public Transform setting;



    public Transform store;
    public GameObject firstStageButton;
    public StoreState storeState;

    // 광고 GameAdsState
    public GameAdsState gas;



    public AudioClip clip = null;

    public AudioClip btnSound = null;
    public AudioSource source = null;
    public AudioSource cameraAudio = null;

    public AudioSource bgmSource = null;

    public GameObject pnlGoogle;

    public GameObject beforeLogIn;
    public GameObject afterLogIn;

    Transform quitPnl;

    public Image settingEquipmentImage;

    //gpgs 
    public RawImage accImage;

    public Text accName;

    /// <summary>
    /// Twelve entries, split into two sets of six by StoreButtonInitialize; fewer entries would
    /// throw there.
    /// </summary>
    public Button[] storePurchaseButtons = new Button[12];
}
