/*
 * Tests of the main menu's stage map, popups, settings, store and sign-in, driven through Play's
 * Start and Do commands. OpenStageMap writes chosen prefs to PrefsFile and then starts Main with
 * keepPrefs, so the game reads those prefs. The billing stub refuses every purchase, so
 * BuyAndEquip and the store test replace IAPMgr.storeController with PaidStore, which hands each
 * purchase straight to the listener's ProcessPurchase. Tests that check saved state call
 * PlayerPrefs.Save, then start Main again with keepPrefs to read it back.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
    // The title after the intro was clicked away, then the stage map; prefs as "key=value" lines.
    internal static GameEngine OpenStageMap(params string[] prefs)
    {
        // With no prefs given, the file is written empty.
        File.WriteAllLines(PrefsFile, prefs);
        Start("Main", keepPrefs: true);
        Do("click", "wait 2", "press Img_Play");
        return Get<GameEngine>("GameEngine");
    }

    // Buys a racket through the paid billing of the tests, then equips it in the settings.
    internal static void BuyAndEquip(string buyButton, string equipButton)
    {
        Do("press Btn_Store", "press Btn_Weapon");
        // Swapped in after the store opens and before the buy press. The wrapped controller still
        // supplies the product list.
        IAPMgr.storeController = new PaidStore(IAPMgr.storeController, Get<IAPMgr>("IAPMgr"));
        Do("press " + buyButton, "wait 0.1", "press Btn_CloseStore", "press Btn_Settings", "press " + equipButton);
    }

    /// <summary>
    /// Gives null when the image has no sprite.
    /// </summary>
    static string Sprite(string name) => Get<Image>(name).sprite?.name;
    static string Text(string name) => Get<Text>(name).text;

    [Fact]
    public void StageMapShowsProgressAndThePickedStagesPopup()
    {
        GameEngine ge = OpenStageMap("PSCN=3");
        Assert.True(Active("Pnl_Stage"));
        Do("wait 0.1");
        for (int i = 1; i <= 3; i++)
        {
            Assert.True(GameObject.Find("Stage" + i).transform.FindChild("Tombstone").gameObject.activeSelf);
            Assert.False(GameObject.Find("Stage" + i).transform.FindChild("Img_Arrow").gameObject.activeSelf);
        }
        Assert.True(GameObject.Find("Stage4").transform.FindChild("Img_Arrow").gameObject.activeSelf);
        Assert.False(GameObject.Find("Stage4").transform.FindChild("Tombstone").gameObject.activeSelf);

        Do("press Stage5");
        // Stage5 sets stageNum 4, so stage numbers count from zero.
        Assert.Equal(4, StageMgr.stageNum);
        Assert.Equal("Stage 05", Text("Txt_StageNum"));
        Assert.Equal("stage05", Sprite("Img_Background"));
        // With PSCN at 3, stage 5 shows the lock and stage 2 does not.
        Assert.True(Active("Img_Lock"));
        Do("press Stage2");
        Assert.False(Active("Img_Lock"));
        Do("press Btn_ClosePopup");
        Assert.False(Active("Pnl_POP"));

        Do("press Btn_Back", "wait 0.1");
        Assert.Equal(GameEngine.State.TITLE, ge.state);
        Assert.True(Saw("animation Canvas: Touch = false"));
    }

    [Fact]
    public void KoreanSystemLanguageUsesTheKoreanPictures()
    {
        // The language is set back in finally so that later tests run in English even if an
        // assertion fails.
        Application.systemLanguage = SystemLanguage.Korean;
        try
        {
            OpenStageMap();
            Do("press Stage5", "press Btn_Settings");
            Assert.Equal("Korean/stage05", Sprite("Img_Background"));
            Assert.Equal("Korean/settingwin_kor", Sprite("Background_sou"));
            Do("press Btn_Store", "press Btn_Weapon");
            Assert.True(Active("Img_Hard_Kor"));
            Assert.False(Active("Img_Hard"));
        }
        finally { Application.systemLanguage = SystemLanguage.English; }
    }

    [Fact]
    public void IntoGameLoadsTheMatchOfThePickedStage()
    {
        OpenStageMap();
        Do("press Stage3", "press Btn_Play", "wait 0.1");
        Assert.Equal("scLoding", Host.SceneName);
        // Stage3 gives stageNum 2, and the enemy's child at index 2 is shown.
        Assert.Equal(2, StageMgr.stageNum);
        Assert.True(GameObject.Find("Enemy").transform.GetChild(2).gameObject.activeSelf);
    }

    [Fact]
    public void FinishedRewardedAdEntersTheGameWithBonusHp()
    {
        OpenStageMap();
        Do("press Stage1", "press Btn_Ads", "wait 0.1");
        Assert.True(Saw("ad shown: rewardedVideo"));
        Assert.Equal("scLoding", Host.SceneName);
        // 25 is stage 1's 15 HP plus the ad's 10.
        Assert.Equal(25f, Get<PlayerCtrl>("Player").playerInitHp);
        // The ad flag is cleared once its bonus has been used.
        Assert.False(GameAdsState.adState.adsState);
    }

    [Fact]
    public void SettingsTogglesAreSavedRestoredAndReachSoundMgr()
    {
        OpenStageMap();
        Do("press Btn_Settings", "press Btn_Credit");
        Assert.True(Active("Background_set"));
        Assert.False(Active("Background_sou"));
        Do("press Btn_Sound", "press Btn_BGMOnOff", "press Btn_EFFOnOff", "press Btn_VibrationOnOff");
        Assert.Equal("settings_off", Sprite("Btn_BGMOnOff"));
        Assert.False(SoundMgr.instance.IsBGMOn);
        Assert.False(SoundMgr.instance.IsSoundEffectOn);
        Assert.False(SoundMgr.instance.isVibrationOn);
        Do("press Btn_CloseSettings");
        Assert.False(Active("Pnl_Settings"));
        PlayerPrefs.Save();

        Start("Main", keepPrefs: true);
        Do("wait 0.1");
        // After BGM was switched off the pref reads 1. Switching BGM back on below sets it to 0.
        Assert.Equal(1, PlayerPrefs.GetInt("bgm"));
        Assert.False(SoundMgr.instance.IsBGMOn);
        Assert.False(SoundMgr.instance.IsSoundEffectOn);
        Assert.False(SoundMgr.instance.isVibrationOn);
        Assert.Equal("settings_off", GameObject.Find("GameEngine").transform.FindChild("Canvas").FindChild("Pnl_Stage")
            .FindChild("Pnl_Settings").FindChild("Background_sou").FindChild("Btn_EFFOnOff").GetComponent<Image>().sprite.name);

        Do("click", "wait 2", "press Img_Play", "press Btn_Settings", "press Btn_BGMOnOff");
        Assert.True(SoundMgr.instance.IsBGMOn);
        Assert.Equal(0, PlayerPrefs.GetInt("bgm"));
    }

    [Fact]
    public void EquipmentIsSavedAndPicksTheBodyHpAndHitAreaInTheMatch()
    {
        OpenStageMap();
        Do("press Btn_Settings", "press Btn_Hard", "press Btn_CloseSettings");
        // Pressing Btn_Hard before buying the racket leaves Equipment at 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Equipment"));
        BuyAndEquip("Btn_BuyHard1", "Btn_Hard");
        Assert.Equal("settings_hard_on", Sprite("Img_EquipmentSelect"));
        Assert.Equal(2, PlayerPrefs.GetInt("Equipment"));
        Do("press Stage1", "press Btn_Play", "wait 0.1");
        Transform player = GameObject.Find("Player").transform;
        Assert.True(player.GetChild(2).gameObject.activeSelf);
        Assert.False(player.GetChild(0).gameObject.activeSelf);
        Assert.Equal(25f, player.GetComponent<PlayerCtrl>().playerInitHp);
        Assert.Equal(2.0f, player.GetComponent<PlayerCtrl>().hitArea.transform.localScale.x);
    }

    // Billing that takes the money: lives in the tests alone.
    internal class PaidStore : IStoreController
    {
        readonly IStoreController refusing;
        readonly IStoreListener listener;
        public PaidStore(IStoreController refusing, IStoreListener listener) { this.refusing = refusing; this.listener = listener; }
        public ProductCollection products => refusing.products;
        /// <summary>
        /// The purchase goes straight to ProcessPurchase and its result is discarded. The wrapped
        /// store's refusing InitiatePurchase is never called.
        /// </summary>
        public void InitiatePurchase(Product product) => listener.ProcessPurchase(new PurchaseEventArgs(product));
    }

    [Fact]
    public void StoreShowsPricesRefusesUnpaidPurchasesAndUnlocksPaidOnes()
    {
        OpenStageMap();
        Do("press Btn_Store", "press Btn_Weapon");
        Assert.True(Active("Img_Hard"));
        Assert.False(Active("Img_Watanabe"));
        Do("press Btn_Heart");
        Assert.True(Active("Img_Watanabe"));
        Assert.Equal("$0.99", GameObject.Find("Btn_BuyWatanabe1").transform.GetChild(0).GetComponent<Text>().text);
        // These prices match the billing stub's table, which gives $0.00 to any product id it
        // lacks.
        Assert.Equal("$1.99", GameObject.Find("Btn_BuyHard6").transform.GetChild(0).GetComponent<Text>().text);

        Do("press Btn_BuyWatanabe1", "wait 0.1");
        Assert.True(Saw("purchase of watanab refused (unpaid)"));
        // The refused purchase sets no pref and leaves the button's sprite unchanged.
        Assert.Equal(0, PlayerPrefs.GetInt("watanabeBought"));
        Assert.Equal("store_pricebutton", Sprite("Btn_BuyWatanabe1"));

        IAPMgr iap = Get<IAPMgr>("IAPMgr");
        IAPMgr.storeController = new PaidStore(IAPMgr.storeController, iap);
        Do("press Btn_BuyHard1", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("hardBought"));
        Assert.Equal("store_weapon_pricebutton_purchased", Sprite("Btn_BuyHard1"));
        // A bought button loses its price text. The unbought Watanabe button keeps its plain
        // sprite.
        Assert.Equal("", GameObject.Find("Btn_BuyHard1").transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("store_pricebutton", Sprite("Btn_BuyWatanabe1"));
        Do("press Btn_Settings");
        Assert.True(Active("Btn_Hard"));
        Assert.False(Active("Btn_Watanabe"));

        // Each picture and page button opens a link, and Btn_CloseStore hides the store popup.
        Do("press Img_Watanabe", "press Btn_Weapon", "press Img_Hard", "press Btn_Credit", "press Btn_Page", "press Btn_CloseStore");
        Assert.True(Saw("open URL: https://www.wilson.com"));
        Assert.True(Saw("open URL: http://shop.head.com"));
        Assert.True(Saw("open URL: https://www.facebook.com"));
        Assert.False(Active("Pnl_STOREPOP"));
    }

    [Fact]
    public void GooglePlaySignInShowsTheAccountAndIsRememberedAtTheNextStart()
    {
        OpenStageMap();
        Do("press Btn_Google");
        Assert.True(Active("BeforeLogIn"));
        Do("press Btn_SignIn", "wait 0.1");
        Assert.True(Active("AfterLogIn"));
        Assert.False(Active("BeforeLogIn"));
        Assert.Equal("YOU'RE SIGNED IN AS\n" + System.Environment.UserName.ToUpper(), Text("Txt_Account"));
        Assert.NotNull(Get<RawImage>("Img_Account").texture);
        Do("press Btn_Achievement", "press Btn_LeaderBoard");
        Assert.True(Saw("achievements screen"));
        Assert.True(Saw("leaderboard screen"));
        PlayerPrefs.Save();

        Start("Main", keepPrefs: true);
        Do("wait 1.5");
        Assert.True(Singleton<GPGSMgr>.GetInstance.bLogin);
        Do("click", "wait 2", "press Img_Play", "press Stage1", "press Btn_Play", "wait 0.1");
        // 20 is stage 1's 15 HP plus 5 for the remembered sign-in.
        Assert.Equal(20f, Get<PlayerCtrl>("Player").playerInitHp);

        Start("Main", keepPrefs: true);
        Do("wait 1.5", "click", "wait 2", "press Img_Play", "press Btn_Google", "press Btn_SignOut", "wait 0.1");
        Assert.True(Active("BeforeLogIn"));
        // Signing out clears the remembered sign-in, so the next start does not sign in again.
        Assert.Equal(0, PlayerPrefs.GetInt("GoogleSignedIn"));
        Do("press Btn_CloseGoogle");
        Assert.False(Active("Pnl_Google"));
    }

    [Fact]
    public void BackKeyClosesTheOpenPopupElseAsksToQuit()
    {
        GameEngine ge = OpenStageMap();
        foreach (string open in new[] { "Stage1", "Btn_Store", "Btn_Settings", "Btn_Google" })
        {
            // Escape closes each popup in turn without opening the quit panel.
            Do("press " + open, "key Escape");
            Assert.Equal(GameEngine.PopupState.none, ge.popupState);
            Assert.False(Active("Pnl_QUIT"));
        }
        Assert.False(Active("Pnl_POP") || Active("Pnl_STOREPOP") || Active("Pnl_Settings") || Active("Pnl_Google"));
        // With nothing open, Escape opens the quit panel and a second Escape closes it. Cancel
        // closes it too, and Quit sets the host's QuitRequested.
        Do("key Escape");
        Assert.True(Active("Pnl_QUIT"));
        Do("key Escape");
        Assert.False(Active("Pnl_QUIT"));
        Do("key Escape", "press Btn_Cancel");
        Assert.False(Active("Pnl_QUIT"));
        Do("key Escape", "press Btn_Quit");
        Assert.True(Host.QuitRequested);
    }
}
