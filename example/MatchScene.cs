// The match scene "scLoding", laid out as the editor would have: court x -17..17, the player at
// the bottom (y -18), the enemy guarding the centre, ten stage enemies, walls, court and items.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// One background colour per stage, indexed by the stage index 0 to 9 that StageEnemy
        /// receives. Each intro and death camera takes its entry, and CameraZoomInOut keeps that
        /// colour as the base it fades from, so there must be as many entries as the stage enemy
        /// loop builds.
        /// </summary>
        static readonly Color[] skyColors =
        {
            new Color(0.5f, 0.8f, 1f), new Color(1f, 0.7f, 0.4f), new Color(0.2f, 0.2f, 0.4f), new Color(0.9f, 0.9f, 1f), new Color(0.6f, 0.3f, 0.3f),
            new Color(0.95f, 0.95f, 0.95f), new Color(0.3f, 0.6f, 0.3f), new Color(0.4f, 0.4f, 0.6f), new Color(0.1f, 0.1f, 0.1f), new Color(0.8f, 0.2f, 0.2f),
        };

        static void BuildMatch()
        {
            GameObject cam = Obj("Main Camera", null, 0, 0, -10);
            cam.tag = "MainCamera";
            Add<Camera>(cam).orthographicSize = 32f;

            // The walls stand at x -19 and 19, two units outside the half-width of 17 at which
            // Ball reflects the ball, so the ball turns back before it reaches them.
            Wall3DCtrl wallL = Wall("Wall_L", -19f), wallR = Wall("Wall_R", 19f);
            GameObject court = Obj("Court");
            CourtCtrl courtCtrl = Add<CourtCtrl>(court);
            // These ten inactive court sprites become children 0 to 9 of Court.
            // CourtCtrl.ChangeCourt activates only the child whose index equals StageMgr.stageNum,
            // so Court01 belongs to stage number 0 and the order of creation must stay as it is.
            for (int i = 1; i <= 10; i++) Add<SpriteRenderer>($"Court{i:00}", court.transform, false).sprite = new Sprite { name = $"court{i:00}" };

            GameObject ui = Obj("InGameUI");
            Add<InGameUICtrl>(ui);
            Text txtPlayerHp = Add<Text>("Txt_PlayerHp", ui.transform), txtEnemyHp = Add<Text>("Txt_EnemyHp", ui.transform);
            Text touchToStart = Add<Text>("Txt_TouchToStart", ui.transform);
            touchToStart.text = "TOUCH TO START";
            // Hidden during the intro; StageMgr shows them when the match is ready and started.
            txtPlayerHp.enabled = txtEnemyHp.enabled = touchToStart.enabled = false;

            GameObject poison = Host.Prefab(Obj("PoisonParticle"));

            // The player starts at y -18, two units inside the player's back line at y -20; below
            // that line Ball takes a point of player HP.
            GameObject player = Obj("Player", null, 0, -18f);
            player.tag = "Player";
            PlayerCtrl playerCtrl = Add<PlayerCtrl>(player);
            Add<Rigidbody2D>(player);
            playerCtrl.anim = Add<Animator>(player);
            playerCtrl.txtPlayerHp = txtPlayerHp;
            playerCtrl.poisonSound = new AudioClip("poison");
            Set(playerCtrl, "poisonParticle", poison);
            Transform fakeRacket = null;
            // Each body gets its own Animator, PlayerAnimCtrl, camera, swing hitbox and shadow,
            // built in the same child order: Model, Swing, Shadow.
            foreach (string body in new[] { "Body_Katana", "Body_Watanabe", "Body_Hard" })
            {
                GameObject b = Obj(body, player.transform);
                Add<Animator>(b);
                Add<PlayerAnimCtrl>(b).getDmgSound = new AudioClip("player_damage");
                Add<Camera>("PlayerCamera", Obj("Head", Obj("Model", b.transform).transform).transform);
                GameObject swing = Obj("Swing", b.transform);
                Add<Animator>(swing);
                Set(Add<PlayerAtkAnimCtrl>(swing), "swingSound", new AudioClip("player_swing"));
                Add<BoxCollider2D>(swing).size = new Vector2(12f, 8f);
                Obj("Shadow", b.transform);
                // Only the first body, Body_Katana, gets the inactive FakeRacket, as its fourth
                // child. ItemCtrl reaches it as Player child 0, then child 3, so Body_Katana must
                // stay the first child of Player, and Model, Swing and Shadow must stay ahead of
                // FakeRacket.
                if (fakeRacket == null)
                {
                    fakeRacket = Obj("FakeRacket", b.transform, false).transform;
                    foreach (string c in new[] { "Clone_L", "Clone_R", "Shukuchi" }) Obj(c, fakeRacket);
                }
            }
            Transform hitAreaRoot = Obj("HitAreaRoot", player.transform).transform;
            // Ball counts a downward ball entering a collider with this exact name as a player
            // return, so the name must not change.
            GameObject hitArea = Obj("PlayerHitArea", hitAreaRoot);
            playerCtrl.hitArea = Add<SpriteRenderer>(hitArea);
            Add<BoxCollider2D>(hitArea).size = new Vector2(4f, 6f);
            // FakeRacketCtrl's serialized hitArea is the HitAreaRoot transform, not the
            // PlayerHitArea object whose SpriteRenderer PlayerCtrl gets.
            Set(Add<FakeRacketCtrl>(fakeRacket.gameObject), "hitArea", hitAreaRoot);
            playerCtrl.bloodPlayer = Obj("Blood", player.transform, false);
            Add<SpriteRenderer>(playerCtrl.bloodPlayer);

            GameObject enemy = Obj("Enemy", null, 0, 0);
            enemy.tag = "Enemy";
            EnemyCtrl enemyCtrl = Add<EnemyCtrl>(enemy);
            Add<Rigidbody2D>(enemy);
            enemyCtrl.txtEnemyHp = txtEnemyHp;
            Set(enemyCtrl, "poisonParticle", poison);
            Set(enemyCtrl, "poisonSound", new AudioClip("poison"));
            // The ten inactive stage enemies become children 0 to 9 of Enemy, ahead of
            // EnemyHitArea.
            for (int i = 0; i < 10; i++) StageEnemy(enemy.transform, i);
            // Ball counts an upward ball entering a collider with this exact name as the enemy's
            // return.
            Add<BoxCollider2D>("EnemyHitArea", enemy.transform);
            enemyCtrl.bloodEnemy = Obj("Blood", enemy.transform, false);
            Add<SpriteRenderer>(enemyCtrl.bloodEnemy);

            GameObject ball = Obj("Ball", null, 0, 0);
            ball.tag = "Ball";
            Add<Ball>(ball);
            Add<Rigidbody2D>(ball);
            Add<BoxCollider2D>(ball);
            Obj("FakeBallPoolMgr");

            // Even items clone the racket, odd ones poison the enemy, the last is shukuchi.
            Transform items = Obj("Item").transform;
            // This builds fourteen inactive items, Item01 to Item14, under Item. Index 13 is
            // tested first, so Item14 is shukuchi even though 13 is odd. Otherwise index 0
            // (Item01) clones, index 1 (Item02) poisons, and so on up to index 12 (Item13), which
            // clones.
            for (int i = 0; i < 14; i++)
            {
                GameObject item = Obj($"Item{i + 1:00}", items, false);
                Add<ItemCtrl>(item).effect = i == 13 ? ItemCtrl.Effect.Shukuchi : i % 2 == 0 ? ItemCtrl.Effect.Clone : ItemCtrl.Effect.Poison;
                Add<BoxCollider2D>(item).size = new Vector2(3f, 3f);
                Add<SpriteRenderer>(item).sprite = new Sprite { name = $"item{i + 1:00}" };
            }

            GameObject target = Obj("Target", null, 6f, 8f);
            Add<TargetCtrl>(target);
            Add<BoxCollider2D>(target).size = new Vector2(3f, 3f);
            Add<SpriteRenderer>(target).sprite = new Sprite { name = "target" };

            // CourtShadow starts as fully transparent white, alpha 0, with ShadowFadeOut on the
            // same object.
            SpriteRenderer shadow = Add<SpriteRenderer>("CourtShadow", null);
            shadow.color = new Color(1, 1, 1, 0);
            Add<ShadowFadeOut>(shadow.gameObject);
            Add<FPSDisplay>(Obj("FPSDisplay"));

            // Ball, ItemCtrl and PlayerAnimCtrl find StageMgr by this exact name. It gets the HP
            // texts, the touch text, both walls and the court through its public and serialized
            // fields.
            StageMgr stageMgr = Add<StageMgr>(Obj("StageMgr"));
            stageMgr.txtPlayerHp = txtPlayerHp;
            stageMgr.txtEnemyHp = txtEnemyHp;
            stageMgr.touchToStart = touchToStart;
            Set(stageMgr, "wallLCtrl", wallL);
            Set(stageMgr, "wallRCtrl", wallR);
            Set(stageMgr, "courtCtrl", courtCtrl);
        }

        static Wall3DCtrl Wall(string name, float x)
        {
            // Base is the wall's child 0, so the ten inactive sprites Wall01 to Wall10 sit at
            // children 1 to 10.
            GameObject wall = Obj(name, null, x, 0);
            Obj("Base", wall.transform);
            for (int i = 1; i <= 10; i++) Add<SpriteRenderer>($"Wall{i:00}", wall.transform, false).sprite = new Sprite { name = $"wall{i:00}" };
            return Add<Wall3DCtrl>(wall);
        }

        // Child 0 the intro (camera last), 1 the enemy in the match, 2 the death (camera last).
        static void StageEnemy(Transform enemy, int i)
        {
            // This is the two-digit, one-based stage number used in object and clip names: index 0
            // gives "01" and index 9 gives "10".
            string n = $"{i + 1:00}";
            GameObject e = Obj("Enemy" + n, enemy, false);
            EnemyAnimCtrl anim = Add<EnemyAnimCtrl>(e);
            Set(anim, "introSound", new AudioClip($"enemy{n}_intro", 3f));
            Set(anim, "deathSounds", new[] { new AudioClip($"enemy{n}_death") });
            anim.getDmgSound = new AudioClip("enemy_damage");
            anim.hp0Sound = new AudioClip("hp0");

            GameObject intro = Obj("Intro", e.transform);
            Add<Animator>(intro);
            // Obj sets the world position, so the camera stands at (0, -5, -10) whatever the
            // offsets of its parents.
            GameObject introCam = Obj("EnemyCamera", intro.transform, 0, -5f, -10f);
            Add<Camera>(introCam).backgroundColor = skyColors[i];
            Add<CameraZoomInOut>(introCam);

            GameObject inGame = Obj("InGame", e.transform);
            Add<Animator>(inGame);
            EnemyAtkAnimCtrl atk = Add<EnemyAtkAnimCtrl>(inGame);
            Set(atk, "swingSound", new AudioClip("enemy_swing"));
            // Stage 3 has an extra clip that joins the music at random.
            Set(atk, "enemyBGM", i == 2 ? new[] { new AudioClip($"enemy{n}_bgm", 120f), new AudioClip($"enemy{n}_bgm_extra", 3f) }
                : new[] { new AudioClip($"enemy{n}_bgm", 120f) });
            // Only index 5, the sixth stage, adds EnemySnowAtkAnimCtrl next to EnemyAtkAnimCtrl on
            // the same InGame object.
            if (i == 5)
            {
                EnemySnowAtkAnimCtrl snow = Add<EnemySnowAtkAnimCtrl>(inGame);
                Set(snow, "swingSound", new AudioClip("snow_swing"));
            }
            // The enemy swing hitbox is 12 by 8, the same size as the player's Swing box.
            Add<BoxCollider2D>(inGame).size = new Vector2(12f, 8f);

            GameObject death = Obj("Death", e.transform);
            Add<Animator>(death);
            GameObject deathCam = Obj("DeathCamera", death.transform, 0, -5f, -10f);
            Add<Camera>(deathCam).backgroundColor = skyColors[i];
            Add<CameraZoomInOut>(deathCam);
        }
    }
}
