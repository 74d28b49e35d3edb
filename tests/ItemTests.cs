/*
 * Drives the match scene through MatchTests' Enter, Begin and Follow and the Play helpers, then
 * checks the court's items and its target. The checks cover the clone and shukuchi effects and
 * when they end, poison on either side, which items may spawn, and when the target leaves. Items
 * are reached by index among the children of the object named Item. Take sets chosen items in a
 * column and fires the ball straight up through them, so they are taken without waiting for a
 * rally. Several tests write game fields directly, such as enemy HP, an item's poisonDmg or the
 * racket's shukuchi flag, to reach a state quickly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MatchTests;
using static Play;

// Items and the target on the court of the match scene (J14, J15).
public class ItemTests
{
    static Transform Item(int i) => GameObject.Find("Item").transform.GetChild(i);

    /// <summary>
    /// Looks only at children 0 to 13, in index order, and returns the first active one. It returns
    /// null when none of them is showing.
    /// </summary>
    static Transform OnCourt() => Enumerable.Range(0, 14).Select(Item).FirstOrDefault(t => t.gameObject.activeSelf);

    /// <summary>
    /// Reaches the racket by fixed child indexes under Player (child 0, then its child 3). A change
    /// to that hierarchy breaks every test that reads the racket's flags.
    /// </summary>
    static FakeRacketCtrl Racket() => GameObject.Find("Player").transform.GetChild(0).GetChild(3).GetComponent<FakeRacketCtrl>();

    // Shows the items one above the other from (x, y) and sends the ball up through them.
    static void Take(float x, float y, params int[] items)
    {
        for (int k = 0; k < items.Length; k++)
        {
            Item(items[k]).gameObject.SetActive(true);
            // Each item sits 4 units above the one before, at z -1.6. For example, Take(-10, -8,
            // 0, 13) puts item 0 at y -8 and item 13 at y -4.
            Item(items[k]).position = new Vector3(x, y + 4 * k, -1.6f);
        }
        Ball ball = Get<Ball>("Ball");
        ball.rb.position = new Vector2(x, y - 3);
        // The ball starts 3 units below the first item and rises at 30 units a second. During the
        // half-second wait it travels 15 units, passing every item of a column of up to three.
        ball.rb.velocity = new Vector2(0, 30);
        Do("wait 0.5");
    }

    [Fact]
    public void ReturnsBringAnItemTheBallTakesItAndAnotherFollows()
    {
        Begin(4);
        StageMgr stageMgr = Get<StageMgr>("StageMgr");
        // Rallies for up to 20 seconds until some item shows on the court, so a stage 4 return has
        // brought one.
        Follow(20, () => OnCourt() != null);
        Transform item = OnCourt();
        Assert.True(stageMgr.isThereItem && Saw("animation Swing: attack"));
        Assert.Equal(ItemCtrl.Effect.Clone, item.GetComponent<ItemCtrl>().effect);
        Follow(20, () => !item.gameObject.activeSelf);
        Assert.False(stageMgr.isThereItem);
        Assert.True(Racket().isCloneOn && Active("Clone_L"));
        Follow(20, () => OnCourt() != null);
        Assert.NotNull(OnCourt());
    }

    [Fact]
    public void EnemyReturnsPoisonThePlayerOnceTheEnemyIsHurt()
    {
        Begin(10);
        EnemyCtrl enemy = Get<EnemyCtrl>("Enemy");
        PlayerCtrl player = Get<PlayerCtrl>("Player");
        // With the enemy's item chance at zero, three seconds of rally must leave the enemy at
        // full 40 HP and the player unpoisoned. Only after HP drops to 10 does poison reach the
        // player.
        enemy.itemShotMaxChance = 0;
        Follow(3);
        Assert.Equal(40, enemy.enemyCurrHp);
        Assert.False(player.poisonState);
        enemy.enemyCurrHp = 10;
        Follow(5, () => player.poisonState);
        Assert.True(player.poisonState);
        // The poison particle is checked only 1.1 seconds after the poison state begins, leaving
        // it time to appear.
        Follow(1.1f);
        Assert.NotNull(player.transform.FindChild("PoisonParticle(Clone)"));
    }

    [Fact]
    public void CloneAndShukuchiEndAfterTenSeconds()
    {
        Begin(1);
        Transform hitArea = GameObject.Find("HitAreaRoot").transform;
        Take(-10, -8, 0, 13);
        Assert.False(Item(0).gameObject.activeSelf || Item(13).gameObject.activeSelf);
        Assert.True(Racket().isCloneOn && Racket().isShukuchiOn);
        Assert.True(Active("Clone_L") && Active("Clone_R") && Active("Shukuchi"));
        Assert.Equal(2f, hitArea.localScale.x);
        // Take already waited 0.5 s, so this is 9.8 s after the pickup, when both effects must
        // still run. The next 0.5 s reaches 10.3 s, by which they have ended and the hit area is
        // back to scale 1.
        Do("wait 9.3");
        Assert.True(Active("Clone_L") && Active("Shukuchi"));
        Assert.Equal(2f, hitArea.localScale.x);
        Do("wait 0.5");
        Assert.False(Active("FakeRacket"));
        Assert.False(Racket().isCloneOn || Racket().isShukuchiOn);
        Assert.Equal(1f, hitArea.localScale.x);
    }

    [Fact]
    public void ShukuchiTakenAgainAfterItEndsRunsAnotherTenSeconds()
    {
        Begin(1);
        Take(-10, -8, 13);
        // Shukuchi is taken first; the 0.5 s in Take plus 4.5 s here makes 5 s. Taking item 0 and
        // waiting 5 more brings shukuchi to about 10.5 s, so it has ended. Taking it again must
        // start a fresh run, which is checked 2 s later.
        Do("wait 4.5");
        Take(-10, -8, 0);
        Do("wait 5");
        Assert.False(Racket().isShukuchiOn || Active("Shukuchi"));
        Take(-10, -8, 13);
        Do("wait 2");
        Assert.True(Racket().isShukuchiOn && Active("Shukuchi"));
    }

    [Fact]
    public void NoShukuchiItemWhileShukuchiRuns()
    {
        Enter(10);
        Do("wait 0.5");
        StageMgr stageMgr = Get<StageMgr>("StageMgr");
        Racket().isShukuchiOn = true;
        var seen = new HashSet<string>();
        // Each pass forces a spawn with numToSpawnItem = 2 and runs one frame. It then expects an
        // item on the court, records its name, hides it and calls NoItem so the next pass can
        // spawn again. A pass with nothing on the court would fail on item.name.
        for (int i = 0; i < 200; i++)
        {
            stageMgr.numToSpawnItem = 2;
            Host.Frame();
            Transform item = OnCourt();
            seen.Add(item.name);
            item.gameObject.SetActive(false);
            stageMgr.NoItem();
        }
        Assert.DoesNotContain("Item14", seen);
        Assert.Contains("Item13", seen);
    }

    [Fact]
    public void PoisonTicksItsDamageTickNumTimes()
    {
        Enter(10);
        Do("wait 0.5");
        EnemyCtrl enemy = Get<EnemyCtrl>("Enemy");
        Item(1).GetComponent<ItemCtrl>().poisonDmg = 2;
        Take(10, -10, 1);
        Assert.True(Saw("sound: poison"));
        Do("wait 4");
        // With poisonDmg set to 2 and three ticks, the enemy falls from 40 to 34 and gains one
        // particle per tick.
        Assert.Equal(40 - 2 * 3, enemy.enemyCurrHp);
        Assert.Equal(3, Particles(enemy));
        // 독으로 죽으면 남은 틱은 멈춘다
        enemy.enemyCurrHp = 2;
        Take(10, -10, 1);
        Do("wait 4");
        Assert.True(enemy.isDeath);
        Assert.Equal(0, enemy.enemyCurrHp);
        // At 2 HP the first tick of 2 kills the enemy. The particle count rises only from 3 to 4,
        // showing that no further tick ran after the death.
        Assert.Equal(4, Particles(enemy));
    }

    static int Particles(EnemyCtrl enemy) => Enumerable.Range(0, enemy.transform.childCount).Count(i => enemy.transform.GetChild(i).name == "PoisonParticle(Clone)");

    [Fact]
    public void TargetGoesWhenTheBallHitsIt()
    {
        Enter(1);
        Do("wait 1");
        Assert.True(Active("Target"));
        Ball ball = Get<Ball>("Ball");
        ball.rb.position = new Vector2(6, 4);
        ball.rb.velocity = new Vector2(0, 30);
        Do("wait 0.2");
        // Rising from (6, 4) at 30 units a second, the ball must reach the target within 0.2 s for
        // this to pass.
        Assert.False(Active("Target"));
    }

    [Fact]
    public void UnhitTargetGoesAfterTenSecondsOfPlay()
    {
        Begin(1);
        Do("wait 4.9");
        Assert.True(Time.time < 11f && Active("Target"));
        // The target survives 4.9 s after the starting touch and has gone 0.4 s later.
        Do("wait 0.4");
        Assert.False(Active("Target"));
    }
}
