/*
 * Tests of the match scene reached through the start program's menus, with static helpers Enter,
 * Begin, Follow and PastEnemy that ItemTests also imports. Each test starts Main through
 * Play.Start and drives it with Do command strings such as waits, presses, touches and keys.
 * Results are read from scene objects, static game state and the host's event log. Enter only
 * reaches the match; Begin adds the intro and the starting touch; Follow steps single frames;
 * PastEnemy scores against the enemy by placing the ball by hand. Several tests write game fields
 * such as HP or prefs directly to reach a state quickly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

// The match scene as the start program builds it, entered from Main (J10-J13, J16, J17).
public class MatchTests
{
    // Main, the stage map, stage N (after the menu commands given), then into the match.
    internal static void Enter(int stage, params string[] before)
    {
        Start("Main");
        Do("wait 0.2", "press Btn_Skip", "wait 0.8", "press Img_Play");
        // The extra commands run on the stage map before a stage is picked. This lets a test
        // change settings or equipment first.
        Do(before);
        Do($"press Stage{stage}", "press Btn_Play");
    }

    // Into the match and, after the intro, the touch that starts it.
    internal static void Begin(int stage, params string[] before)
    {
        Enter(stage, before);
        // The 11-second wait covers the player and enemy intros. After them the match holds time
        // at zero until a touch, which this touch gives.
        Do("wait 11", "touch 540 300", "release");
    }

    // The player keeps under the falling ball, as his swipes would, until done or the time is up.
    internal static void Follow(float seconds, Func<bool> done = null)
    {
        Ball ball = Get<Ball>("Ball");
        Transform player = GameObject.Find("Player").transform;
        // Runs at most seconds × 60 frames, so 3 seconds gives 180 frames. It stops early once
        // done returns true, and also stops when ball is null.
        for (int i = 0; i < seconds * 60 && ball != null && (done == null || !done()); i++)
        {
            // Only a falling ball, with negative y velocity, moves the player, and only along x.
            // The player's y is kept and z is set to 0.
            if (ball.rb.velocity.y < 0) player.position = new Vector3(ball.transform.position.x, player.position.y, 0);
            Host.Frame();
        }
    }

    // Once the ball is in play, sends it past the enemy's back line.
    internal static void PastEnemy()
    {
        // Waits up to 3 seconds for Ball.isReStart, then throws the ball up at 60 from (0, 19) so
        // that it passes the enemy.
        Follow(3, () => Ball.isReStart);
        Ball ball = Get<Ball>("Ball");
        ball.rb.position = new Vector2(0, 19);
        ball.rb.velocity = new Vector2(0, 60);
        Do("wait 0.1");
    }

    /// <summary>
    /// Counts matching log events rather than testing for one, so a test can check that something
    /// happened exactly once.
    /// </summary>
    static int Count(string text) => Host.Events.Count(e => e.Contains(text));

    [Fact]
    public void PlayerIntroThenEnemyIntroThenTimeStopsUntilATouch()
    {
        Enter(2);
        Do("wait 1");
        Assert.True(Saw("animation Body_Katana: Intro"));
        Assert.False(Saw("enemy02_intro"));
        Transform cam = GameObject.Find("EnemyCamera").transform;
        float z = cam.position.z;
        Do("wait 2");
        Assert.True(Saw("sound: enemy02_intro on SoundMgr"));
        Assert.Equal(0.7f, SoundMgr.instance.bgmSource.volume, 3);
        Assert.True(cam.position.z > z);
        Assert.True(Saw("animation Intro: Play"));
        Assert.False(Get<Text>("Txt_TouchToStart").enabled);
        Do("wait 4");
        // Seven seconds after entering, both intros are over and time stands at zero until the
        // touch below.
        Assert.Equal(0, Time.timeScale);
        Assert.False(Active("Intro"));
        Assert.True(Active("InGame"));
        Assert.True(Get<Text>("Txt_TouchToStart").enabled);
        Assert.False(Get<Text>("Txt_PlayerHp").enabled);
        Do("wait 3");
        Assert.Equal(Vector2.zero, Get<Ball>("Ball").rb.velocity);
        Do("touch 540 300");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Get<Text>("Txt_TouchToStart").enabled);
        Assert.True(Get<Text>("Txt_PlayerHp").enabled && Get<Text>("Txt_EnemyHp").enabled);
        Assert.True(Saw("sound: enemy02_bgm on SoundMgr"));
        Do("wait 2");
        Assert.Equal(0.7f, SoundMgr.instance.bgmSource.volume, 3);
        Assert.False(Saw("sound stopped: enemy02_bgm"));
    }

    [Fact]
    public void SwipesMoveThePlayerAndTheRallySpeedsUpToTheStageMaximum()
    {
        Begin(1);
        Transform player = GameObject.Find("Player").transform;
        Do("touch 540 300", "move 900 300");
        // A move of 360 px from the touch puts the player at x 15.6, about 0.043 units per pixel.
        // The further 180 px leaves him at 17, not the 23.4 that rate would give.
        Assert.Equal(15.6f, player.position.x, 2);
        Do("move 1080 300");
        Assert.Equal(17f, player.position.x);
        Do("release", "wait 0.5");
        // Once the touch is released, the player returns to x 0.
        Assert.Equal(0f, player.position.x);
        Ball ball = Get<Ball>("Ball");
        Follow(1, () => ball.rb.velocity.y != 0);
        Assert.True(ball.rb.velocity.y < 0);
        Follow(3, () => ball.rb.velocity.y > 0);
        // The ball is at 60 on its first return. After 12 more seconds of rally it reaches 120,
        // the stage maximum.
        Assert.Equal(60, ball.currSpeed);
        Host.Frame();
        Rigidbody2D enemy = GameObject.Find("Enemy").GetComponent<Rigidbody2D>();
        Vector2 toBall = ball.rb.position - enemy.position;
        // A positive dot product of the enemy's velocity with the vector to the ball means the
        // enemy is moving toward it.
        Assert.True(enemy.velocity.x * toBall.x + enemy.velocity.y * toBall.y > 0);
        Follow(12);
        Assert.Equal(120, ball.currSpeed);
        Assert.True(Saw("animation Swing: attack") && Saw("sound: player_swing"));
        Assert.True(Saw("animation InGame: attack") && Saw("sound: enemy_swing"));
    }

    [Fact]
    public void MissedBallsCostHpAndThePlayersDeathStopsHim()
    {
        Begin(1);
        PlayerCtrl player = Get<PlayerCtrl>("Player");
        EnemyCtrl enemy = Get<EnemyCtrl>("Enemy");
        Assert.Equal(15, player.playerCurrHp);
        Do("wait 1.1");
        // Runs up to 600 frames, 10 seconds at 60 per second, until the first missed ball lowers
        // HP from 15.
        for (int i = 0; i < 600 && player.playerCurrHp == 15; i++) Host.Frame();
        Assert.Equal("14", player.txtPlayerHp.text);
        Assert.Equal(new Color(1, 0, 0, 1), player.txtPlayerHp.color);
        Assert.True(player.bloodPlayer.activeSelf);
        Assert.Equal("blood/blood", player.bloodPlayer.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Saw("sound: player_damage") && Saw("vibrate"));
        PastEnemy();
        // The enemy's HP text is shown with two digits.
        Assert.Equal("04", enemy.txtEnemyHp.text);
        Assert.True(enemy.bloodEnemy.activeSelf && Saw("sound: enemy_damage"));

        player.playerCurrHp = 1;
        // At 1 HP the next miss kills the player. Afterwards a swipe must not move him, and the
        // ball must stay still.
        for (int i = 0; i < 600 && !player.isDeath; i++) Host.Frame();
        Assert.False(Active("Txt_PlayerHp"));
        Do("wait 1", "touch 540 300", "move 900 300", "wait 2");
        Assert.Equal(0f, player.transform.position.x);
        Assert.Equal(Vector2.zero, Get<Ball>("Ball").rb.velocity);
    }

    [Fact]
    public void StartingHpAddsTheAdTheSignInAndTheRacket()
    {
        MenuTests.OpenStageMap();
        Do("press Btn_Google", "press Btn_SignIn", "wait 1", "press Btn_CloseGoogle");
        MenuTests.BuyAndEquip("Btn_BuyHard1", "Btn_Hard");
        Do("press Stage1", "press Btn_Ads", "wait 0.5");
        // Stage 1 starts at 15 HP. With the ad (+10, as in MenuTests), the hard racket (+10) and
        // sign-in (+5), the total is 40.
        Assert.Equal(40, Get<PlayerCtrl>("Player").playerCurrHp);
    }

    [Fact]
    public void VictoryPlaysTheDeathOnceSavesProgressNeverLowerAndUnlocksTheNextStage()
    {
        Start("Main");
        // Setting PSCN to 1 before the stage map opens makes stage 2 playable; the win then raises
        // PSCN to 2.
        PlayerPrefs.SetInt("PSCN", 1);
        Do("wait 0.2", "press Btn_Skip", "wait 0.8", "press Img_Play", "press Stage2", "press Btn_Play", "wait 11", "touch 540 300", "release");
        EnemyCtrl enemy = Get<EnemyCtrl>("Enemy");
        enemy.enemyCurrHp = 1;
        PastEnemy();
        Assert.False(StageMgr.isStart);
        Assert.False(Saw("sound stopped: enemy02_bgm"));
        Do("wait 2");
        // The enemy is already beaten here. This further drop checks that the death animation and
        // sound still play only once, as counted below.
        enemy.enemyCurrHp -= 1;
        Do("wait 1");
        Assert.True(Saw("sound stopped: enemy02_bgm"));
        Assert.Equal(2, PlayerPrefs.GetInt("PSCN"));
        Do("wait 5");
        Assert.Equal(1, Count("animation Death: Play"));
        Assert.Equal(1, Count("sound: enemy02_death"));
        Assert.Equal("Main", Host.SceneName);
        Do("wait 1", "click", "wait 2", "press Img_Play", "wait 0.5");
        Assert.True(GameObject.Find("Stage3").transform.FindChild("Img_Arrow").gameObject.activeSelf);
        Assert.True(GameObject.Find("Stage2").transform.FindChild("Tombstone").gameObject.activeSelf);

        // Winning stage 1 afterwards must leave PSCN at 2, so progress never goes back down.
        Do("press Stage1", "press Btn_Play", "wait 11", "touch 540 300", "release");
        Get<EnemyCtrl>("Enemy").enemyCurrHp = 1;
        PastEnemy();
        Do("wait 8");
        Assert.Equal("Main", Host.SceneName);
        Assert.Equal(2, PlayerPrefs.GetInt("PSCN"));
    }

    [Fact]
    public void MutedSettingsSilenceTheMatchAndTheExtraClipComesAtRandom()
    {
        Begin(3, "press Btn_Settings", "press Btn_BGMOnOff", "press Btn_EFFOnOff", "press Btn_VibrationOnOff", "press Btn_CloseSettings");
        // Only sounds logged after the loading scene count, which leaves out the menu's sounds
        // from before the settings were muted.
        int loaded = Host.Events.FindIndex(e => e.Contains("scene loaded: scLoding"));
        Do("wait 25");
        string[] sounds = Host.Events.Skip(loaded).Where(e => e.Contains("sound: ")).ToArray();
        Assert.Contains(sounds, e => e.Contains("enemy03_bgm_extra on AdditionalBGM"));
        Assert.Contains(sounds, e => e.Contains("player_damage on SoundEffect(Clone)"));
        // Every match sound, the extra BGM clip and the damage effect included, must be logged as
        // muted.
        Assert.All(sounds, e => Assert.EndsWith("(muted)", e));
        Assert.Equal(0, SoundMgr.instance.bgmSource.volume);
        Assert.False(Saw("vibrate"));
    }

    [Fact]
    public void StageLookChangesWallsCourtSkyAndRisesOnceTheMatchRuns()
    {
        Enter(4);
        Do("wait 1");
        Transform wall = GameObject.Find("Wall_L").transform, player = GameObject.Find("Player").transform;
        Assert.True(Active("Wall04") && Active("Court04") && !Active("Wall01") && !Active("Court01"));
        Color sky = GameObject.Find("Enemy").transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Camera>().backgroundColor;
        for (int i = 0; i < 3; i++)
            Assert.Equal(sky, player.GetChild(i).GetChild(0).GetChild(0).GetChild(0).GetComponent<Camera>().backgroundColor);
        SpriteRenderer shadow = Get<SpriteRenderer>("CourtShadow");
        Do("wait 10");
        Assert.Equal(0f, wall.position.z);
        Assert.Equal(0f, shadow.color.a);
        Do("touch 540 300", "release", "wait 1");
        // Once the match runs, the wall rises to z -2.5 and the court shadow fades in to alpha
        // 0.31.
        Assert.Equal(-2.5f, wall.position.z, 3);
        Assert.Equal(0.31f, shadow.color.a, 2);
        StringWriter shown = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(shown);
        Do("show");
        // Console output is restored before the assertion, so a failure still leaves later output
        // on the real console.
        Console.SetOut(console);
        // 16.x ms per frame is one frame at 60 fps.
        Assert.Matches(@"GUI: 16\.\d ms \(60 fps\)", shown.ToString());
    }

    [Fact]
    public void StageTableReachesBallAndEnemy()
    {
        Enter(10);
        Do("wait 0.5");
        Ball ball = Get<Ball>("Ball");
        EnemyCtrl enemy = Get<EnemyCtrl>("Enemy");
        // Stage 10's table values must reach the ball's speed, acceleration and maximum, and the
        // enemy's speed, HP and item chance.
        Assert.Equal(new[] { 70f, 5, 140 }, new[] { ball.currSpeed, ball.acceleration, ball.maxSpeed });
        Assert.Equal(new[] { 70f, 40, 0.5f }, new[] { enemy.speed, enemy.enemyCurrHp, enemy.itemShotMaxChance });
        Assert.Equal(new Vector2(8.4f, 4), GameObject.Find("EnemyHitArea").GetComponent<BoxCollider2D>().size);
        Assert.True(Active("Enemy10"));
    }
}
