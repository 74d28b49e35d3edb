// The scenes that Unity would load, built as the editor would have laid them out: the objects the
// game's scripts look up, with their components, and the public and serialized fields set.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        // Build indices: 0 CI, 1 Main, 2 scLoding, 3 Title.
        public static void Register()
        {
            // Registration order fixes the build indices listed above, and Program starts the
            // scene at index 0, CI, when no scene name is given.
            Host.AddScene("CI", BuildCI);
            Host.AddScene("Main", BuildMain);
            Host.AddScene("scLoding", BuildMatch);
            Host.AddScene("Title", BuildTitle);
        }

        /// <summary>
        /// Makes an object at its parent's origin, or at the world origin when there is no parent.
        /// An object made inactive here is inactive in the hierarchy, and so is anything placed
        /// under it.
        /// </summary>
        static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.parent = parent;
            // The parent setter keeps the world position, so zeroing afterwards is what puts the
            // child at its parent's origin. Under Player at (0, -18), the setter leaves a local
            // (0, 18), and this line resets it to (0, 0).
            go.transform.localPosition = Vector3.zero;
            go.SetActive(active);
            return go;
        }

        static GameObject Obj(string name, Transform parent, float x, float y, float z = 0f)
        {
            GameObject go = Obj(name, parent);
            // The world position is set after parenting, so the given coordinates hold wherever
            // the parent stands.
            go.transform.position = new Vector3(x, y, z);
            return go;
        }

        static T Add<T>(GameObject go) where T : Component, new() => go.AddComponent<T>();

        /// <summary>
        /// Makes a named child, adds one component to it and returns the component rather than the
        /// object.
        /// </summary>
        static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new() => Obj(name, parent, active).AddComponent<T>();

        // A serialized private field, as the inspector sets it.
        static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        // A button as the editor wires it: a tap runs these calls, in order.
        static Button Btn(GameObject go, params UnityAction[] calls)
        {
            Button button = Add<Button>(go);
            // Listeners are added in argument order, so a stage button runs its OnCLickStage
            // handler before ShowPopup.
            foreach (UnityAction call in calls) button.onClick.AddListener(call);
            return button;
        }

        static Button Btn(string name, Transform parent, params UnityAction[] calls) => Btn(Obj(name, parent), calls);

        static AudioSource Source(GameObject go, string clip, bool loop = false)
        {
            AudioSource s = Add<AudioSource>(go);
            // Returns the source so callers can keep it in a field; a null clip name leaves the
            // clip null.
            s.clip = clip == null ? null : new AudioClip(clip, loop ? 60f : 1f);
            s.loop = loop;
            return s;
        }

        static void BuildCI()
        {
            GameObject ci = Obj("CIManager");
            // CIManager gets the logo sound source and the Animator from its own object.
            CIManager m = Add<CIManager>(ci);
            m.source = Source(ci, "logo_sound");
            m.anim = Add<Animator>(ci);
        }

        static void BuildTitle()
        {
            Add<Animator>(Obj("Canvas"));
            Add<TitleMgr>(Obj("TitleMgr"));
        }

        static void BuildMain()
        {
            Add<GameAdsState>(Obj("GameAds"));

            GameObject sound = Obj("SoundMgr");
            SoundMgr soundMgr = Add<SoundMgr>(sound);
            // The looping main source on SoundMgr has no clip and is not stored in a field here,
            // while the additional BGM source is.
            Source(sound, null, true);
            soundMgr.additionalBGMSource = Source(Obj("AdditionalBGM", sound.transform), null);
            // SoundEffect is a prefab carrying its own AudioSource, handed to SoundMgr as
            // soundEffectPrefab.
            GameObject effect = Host.Prefab(Obj("SoundEffect"));
            Add<AudioSource>(effect);
            Add<SoundEffect>(effect);
            soundMgr.soundEffectPrefab = effect;

            IAPMgr iap = Add<IAPMgr>(Obj("IAPMgr"));

            GameObject engineObj = Obj("GameEngine");
            GameEngine ge = Add<GameEngine>(engineObj);
            ge.iapMgr = iap;
            ge.clip = new AudioClip("play_click");
            ge.btnSound = new AudioClip("button_click");

            GameObject cam = Obj("Main Camera", engineObj.transform, 0, 0, -10);
            cam.tag = "MainCamera";
            Add<Camera>(cam);
            Add<AudioSource>(cam);

            Transform canvas = Obj("Canvas", engineObj.transform).transform;
            Add<Animator>(canvas.gameObject);

            // The intro panel starts inactive, and its texts, arrow and skip button are its
            // children, so they stay hidden until the panel is activated.
            GameObject intro = Obj("Pnl_Intro", canvas, false);
            Add<Animator>(intro);
            Add<Image>(intro);
            ge.japScript = Add<Text>("Txt_JapScript", intro.transform);
            ge.japScriptBlur = Add<Text>("Txt_JapScriptBlur", intro.transform);
            ge.subScript = Add<Text>("Txt_SubScript", intro.transform);
            ge.subScriptKor = Add<Text>("Txt_SubScriptKor", intro.transform);
            ge.arrow = Add<Image>("Img_Arrow", intro.transform);
            Btn("Btn_Skip", intro.transform, ge.OnClickSkipBtn);
            Add<Animator>(Obj("Pnl_CI", canvas));

            GameObject title = Obj("Pnl_Title", canvas);
            Add<Animator>(title);
            // The looping title music is stored as GameEngine.bgmSource.
            ge.bgmSource = Source(title, "title_bgm", true);
            GameObject play = Obj("Img_Play", title.transform);
            Add<AudioSource>(play);
            Add<Animator>(play);
            Btn(play, ge.OnClickPlayBtn);
            ge.eyeMask = Add<Image>("Img_EyeMask", canvas);

            Transform stage = Obj("Pnl_Stage", canvas).transform;
            Obj("Pnl_Defence", canvas);
            Btn("Btn_Back", stage, ge.BackBtn);
            Btn("Btn_Settings", stage, ge.SettingsPopup);
            Btn("Btn_Store", stage, ge.StorePOP);
            Btn("Btn_Google", stage, ge.GooglePop);

            Transform settings = Obj("Pnl_Settings", stage).transform;
            Btn("Btn_CloseSettings", settings, ge.DownMenuClose);
            Btn("Btn_Sound", settings, ge.OnClickSetSound);
            Btn("Btn_Credit", settings, ge.OnClickSetCredit);
            Transform sou = Add<Image>("Background_sou", settings).transform;
            // Background_sou starts active and Background_set starts inactive, with Btn_Page
            // placed on the latter.
            Btn("Btn_Page", Add<Image>("Background_set", settings, false).transform, ge.OnClickBtn02);
            Btn(Add<Image>("Btn_BGMOnOff", sou).gameObject, ge.OnClickBGMSoundOnOff);
            Btn(Add<Image>("Btn_EFFOnOff", sou).gameObject, ge.OnClickEFFSoundOnOff);
            Btn(Add<Image>("Btn_VibrationOnOff", sou).gameObject, ge.OnClickVibrationOnOff);
            ge.settingEquipmentImage = Add<Image>("Img_EquipmentSelect", sou);
            string[] equipment = { "Btn_Katana", "Btn_Watanabe", "Btn_Hard" };
            for (int i = 0; i < equipment.Length; i++)
            {
                // Each pass takes a fresh copy because otherwise all the lambdas would share the
                // loop variable i. Each button would then pass 3 once the loop ends, not 0, 1 or
                // 2.
                int index = i;
                Btn(Add<Image>(equipment[i], ge.settingEquipmentImage.transform).gameObject, () => ge.OnClickEquipBtn(index));
            }

            Transform quit = Obj("Pnl_QUIT", stage).transform;
            Btn("Btn_Quit", quit, ge.QuitApp);
            Btn("Btn_Cancel", quit, ge.CancelEscape);

            Transform store = Obj("Pnl_STOREPOP", stage, false).transform;
            Btn("Btn_CloseStore", store, ge.StorePOPExit);
            Btn("Btn_Heart", store, ge.OnClickStoreLife);
            Btn("Btn_Weapon", store, ge.OnClickStoreWeapon);
            foreach (string i in new[] { "Img_Watanabe", "Img_Hard", "Img_Watanabe_Kor", "Img_Hard_Kor" })
                Btn(Add<Image>(i, store).gameObject, i.StartsWith("Img_Watanabe") ? ge.WatanabeURLBtn : (UnityAction)ge.HardURLBtn);
            // Twelve buy buttons fill storePurchaseButtons 0 to 11. Indices 0 to 5 become
            // Btn_BuyWatanabe1 to 6 buying "watanab", and 6 to 11 become Btn_BuyHard1 to 6 buying
            // "hard"; for example, index 7 gives 7 % 6 + 1 = 2, so Btn_BuyHard2.
            for (int i = 0; i < 12; i++)
            {
                GameObject button = Obj((i < 6 ? "Btn_BuyWatanabe" : "Btn_BuyHard") + (i % 6 + 1), store);
                // The product strings match IAPMgr's product ids. Because product is declared
                // inside the loop, each lambda captures its own copy.
                string product = i < 6 ? "watanab" : "hard";
                ge.storePurchaseButtons[i] = Btn(button, () => ge.OnClickBuyBtn(product));
                Add<Image>(button);
                Add<Text>("Text", button.transform);
            }

            Transform pop = Obj("Pnl_POP", stage, false).transform;
            Btn("Btn_Play", pop, ge.IntoGame);
            Btn("Btn_Ads", pop, ge.AdsInToGame);
            Btn("Btn_ClosePopup", pop, ge.ClosePopup);
            Add<Image>("Img_Lock", pop);
            Add<Text>("Txt_StageNum", pop);
            Add<Image>("Img_Background", pop);

            for (int i = 1; i <= 10; i++)
            {
                Transform s = Obj("Stage" + i, stage).transform;
                // Binds each stage button by name to OnCLickStage01 through OnCLickStage10,
                // spelled as they stand. CreateDelegate throws if GameEngine lacks one of them,
                // which stops the scene build.
                Btn(s.gameObject, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), ge, $"OnCLickStage{i:00}"), ge.ShowPopup);
                foreach (string c in new[] { "Img_Stay", "Img_Arrow", "Image", "Tombstone" }) Add<Image>(c, s, false);
                // Only Stage1 gets the inactive Btn_FirstStage child.
                if (i == 1) ge.firstStageButton = Obj("Btn_FirstStage", s, false);
            }

            // The Google panel starts hidden; inside it the signed-out group is shown and the
            // signed-in group is hidden.
            ge.pnlGoogle = Obj("Pnl_Google", stage, false);
            ge.beforeLogIn = Obj("BeforeLogIn", ge.pnlGoogle.transform);
            ge.afterLogIn = Obj("AfterLogIn", ge.pnlGoogle.transform, false);
            ge.accImage = Add<RawImage>("Img_Account", ge.afterLogIn.transform);
            ge.accName = Add<Text>("Txt_Account", ge.afterLogIn.transform);
            Btn("Btn_CloseGoogle", ge.pnlGoogle.transform, ge.GoogleExit);
            Btn("Btn_SignIn", ge.beforeLogIn.transform, ge.OnSignInBtn);
            Btn("Btn_SignOut", ge.afterLogIn.transform, ge.OnSignOutBtn);
            Btn("Btn_Achievement", ge.afterLogIn.transform, ge.OnClickAchievementBtn);
            Btn("Btn_LeaderBoard", ge.afterLogIn.transform, ge.OnClickLeaderBoardBtn);
        }
    }
}
