// One short test for each thing the game does, started the way the host starts it.
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs each game feature end to end through the shared Game helpers and the stub engine's frame
/// loop. Each test checks labels, saved preferences, printed sounds and object state after a set
/// number of seconds. The tests share statics such as PlayerPrefs, the player and the manager
/// instances, so several of them set the preferences they rely on before starting.
/// </summary>
public class JobTests
{
    [Fact]
    public void BootLoadsProfileSetsFrameRateAndOpensStartMenu()
    {
        // Cleared first, so the 30 can only come from Boot.
        Application.targetFrameRate = -1;
        // A fresh Player rather than the shared one, so this boot runs even when Game has already
        // booted.
        new Player().Boot();
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Null(Engine.Find("FirstScene"));
        Assert.NotNull(ImgMgr.instance.Get("enemy_1"));
        Assert.Equal(500, ProfileMgr.instance.GetWinScore());
    }

    [Fact]
    public void StartingAGameFillsTrayAndLabelsThenTellsTheStoryOnce()
    {
        Game.Start(1);
        // Game.Start saved isFirst as 1. Putting it back to 0 and reloading makes this load tell
        // the story, and useshape 1 makes the shape icons show.
        PlayerPrefs.SetInt("isFirst", 0);
        PlayerPrefs.SetInt("useshape", 1);
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
        Engine.Run(0.5f);
        var slots = Game.Active<BulletLib>();
        Assert.Equal(4, slots.Count);
        Assert.Equal("追踪者", slots[3].text_name.text);
        Assert.Equal("25 K", slots[3].text_cost.text);
        Assert.Equal("bullet_4", slots[3].img_body.sprite.name);
        // With useshape 1, slot 0 shows its shape icon while slot 3 does not.
        Assert.True(slots[0].img_shape.gameObject.activeSelf);
        Assert.False(slots[3].img_shape.gameObject.activeSelf);
        // Level 1 starts with 150 hp, where level 2 in later tests has 100.
        Assert.Equal("防守值\n150", Game.Label("text_hp"));
        Assert.Equal("资源\n100 K", Game.Label("text_sp"));
        Assert.Equal("修复[30 ]", Game.Label("text_curveHp"));
        Assert.Equal("当前难度：简单", Game.Label("text_curgamelevel"));
        Assert.Contains((DateTime.Now.Year + 10).ToString(), Game.Label("text_story"));
        Assert.True(SoundMgr.instance.bgm.isPlaying);
        // Five more seconds let the story end: the tip appears, isFirst is saved back to 1, the
        // black cover hides and the first wave stage begins.
        Engine.Run(5);
        Assert.Equal("拖动导弹完成释放", Game.Label("text_tip"));
        Assert.Equal(1, PlayerPrefs.GetInt("isFirst", 0));
        Assert.False(GameScene.instance.imgblack.gameObject.activeSelf);
        Assert.Equal(1, Game.Get<int>(EnemySys.instance, "curStep"));
    }

    [Fact]
    public void WavesBringTypedEnemiesAndShots()
    {
        Game.Start(2, true);
        Engine.Run(12);
        var enemies = Game.Active<Enemy>();
        Assert.NotEmpty(enemies);
        foreach (Enemy e in enemies)
        {
            // Each enemy here carries one to three points in total across the three hp entries,
            // with one visible shape icon per point.
            int sum = e.hp[0] + e.hp[1] + e.hp[2];
            Assert.InRange(sum, 1, 3);
            Assert.Equal(sum, Array.FindAll(e.img_shapes, i => i.gameObject.activeSelf).Length);
            // At level 2 these early waves bring only movement type 1.
            Assert.Equal(1, e.moveType);
        }
        Assert.NotEmpty(Game.Active<EnemyBullet>());
    }

    [Fact]
    public void EnemiesMoveByTheirType()
    {
        Game.Start();
        Enemy faller = Game.Enemy(1, new[] { 1, 0, 0 }, -2, 4);
        Enemy swinger = Game.Enemy(3, new[] { 1, 0, 0 }, 0, 4);
        Enemy wanderer = Game.Enemy(2, new[] { 1, 0, 0 }, 2, 4);
        // The wanderer gets its own level data and a new MoveStrategy2 built from it, so its
        // movement does not depend on the level's table.
        wanderer.gameleveldata = new GameLevelData { enemy2Speed = new[] { 1000, 1, 2, 100 }, enemyDamage = 10 };
        wanderer.moveStrategy = new MoveStrategy2(wanderer);
        Engine.Run(1.2f);
        // Type 1 falls straight down: x stays at -2 while y drops.
        Assert.Equal(-2, faller.transform.position.x, 3);
        Assert.True(faller.transform.position.y < 4);
        Assert.True(swinger.transform.position.x < 0 && swinger.transform.position.y < 4);
        // After 1.2 s the wanderer has raised its priority to 3 and changed its body colour.
        Assert.Equal(3, wanderer.moveStrategy.priority);
        Assert.NotEqual(Color.white, wanderer.img_body.color);
        Engine.Run(1.5f);
        Assert.Single(Game.Active<EnemyBullet>());
    }

    [Fact]
    public void DraggingOntoThePadLaunchesAndCharges()
    {
        DefSys def = Game.Start();
        Game.player.Drag(0);
        // At y -3.5 the pointer is over the launch pad, which lights white.
        Game.player.Over(0, -3.5f);
        Assert.Equal(Color.white, def.launchPlatform.color);
        string sound = Game.Output(() => Game.player.Drop());
        Assert.Contains("fire_1", sound);
        Assert.Equal(Color.clear, def.launchPlatform.color);
        // Slot 0 costs 10 of the 100 resources.
        Assert.Equal(90, def.sp);
        Bullet bullet = Game.Active<Bullet>()[0];
        Engine.Run(1);
        Assert.True(bullet.transform.position.y > -1);
    }

    [Fact]
    public void MissilesHitByContactAndByHoming()
    {
        DefSys def = Game.Start();
        Enemy straight = Game.Enemy(1, new[] { 1, 0, 0 }, -2, 2);
        Enemy homed = Game.Enemy(1, new[] { 1, 1, 1 }, 2, 2);
        // Slot 0 flies straight up from x -2 into the one-point enemy, worth 10.
        Game.Launch(0, -2);
        Engine.Run(2);
        Assert.True(straight.isDead);
        Assert.Equal(10, def.score);
        // Slot 3 homes: launched from x -2, it still reaches the three-point enemy at x 2, and the
        // score rises by 30.
        Game.Launch(3, -2);
        Engine.Run(3);
        Assert.True(homed.isDead);
        Assert.Equal(40, def.score);
        Assert.Empty(Game.Active<Bullet>());
        // With no target at the drop, a homing missile flies straight and hits by contact.
        Game.Launch(3, 2);
        Enemy ahead = Game.Enemy(1, new[] { 1, 1, 1 }, 2, 2);
        Engine.Run(3);
        Assert.True(ahead.isDead);
    }

    [Fact]
    public void AMissileShootsDownAnEnemyShot()
    {
        Game.Start();
        // An enemy shot taken from the pool at (0, 1) and parented under EnemySys.
        EnemyBullet shot = PrefabPool.Create("enemy_bullet", new Vector3(0, 1, 0), EnemySys.instance.transform).GetComponent<EnemyBullet>();
        shot.Init(10);
        Game.Launch(0, 0);
        Engine.Run(2);
        Assert.False(shot.gameObject.activeSelf);
        Assert.Empty(Game.Active<Bullet>());
    }

    [Fact]
    public void TheBaseLosesHpAndTheGameEnds()
    {
        DefSys def = Game.Start();
        // Placed just above the base, the enemy reaches it within half a second and takes 10 of
        // the 100 hp, leaving the bar nine-tenths full.
        Game.Enemy(1, new[] { 1, 0, 0 }, 0, -3.6f);
        Engine.Run(0.5f);
        Assert.Equal(90, def.hp);
        Assert.Equal(0.9f, Engine.Find("img_hp").GetComponent<Image>().fillAmount, 3);
        def.hp = 5;
        // With 5 hp left, a shot made with Init(7) near the base leaves hp at 0, not below, and
        // the result window opens.
        PrefabPool.Create("enemy_bullet", new Vector3(1, -3.8f, 0), EnemySys.instance.transform).GetComponent<EnemyBullet>().Init(7);
        Engine.Run(0.2f);
        Assert.Equal(0, def.hp);
        Assert.True(GameScene.instance.winResult.activeSelf);
    }

    [Fact]
    public void RepairTradesResourcesForHp()
    {
        DefSys def = Game.Start();
        def.hp = 50;
        // Repair costs 30 resources and adds 20 hp: 50 becomes 70 hp, and 100 becomes 70
        // resources.
        def.Curve();
        Assert.Equal(70, def.hp);
        Assert.Equal(70, def.sp);
        Assert.Equal("防守值\n70", Game.Label("text_hp"));
    }

    [Fact]
    public void TheResultWindowPausesAndReports()
    {
        // Clears the saved best for level 2 and the level 4 unlock, so both can be seen to change.
        PlayerPrefs.SetInt("score_2", 0);
        PlayerPrefs.SetInt("gamelevel4", 0);
        DefSys def = Game.Start();
        def.score = 600;
        def.record_beatEnemy = 7;
        // 3661 seconds is one hour, one minute and one second.
        def.record_time = 3661;
        GameScene.instance.GameOver();
        Assert.Equal(0, Time.timeScale);
        Assert.False(SoundMgr.instance.bgm.isPlaying);
        Assert.Equal("600 分", GameScene.instance.winResult.GetComponent<WinResult>().text_score.text);
        // 600 reaches the win score of 500, so the game counts as won; saving then stores the best
        // and sets gamelevel4.
        Assert.Equal("胜利！", Game.Label("text_maxScore"));
        Assert.Equal("消灭敌舰：7\n游戏难度：普通\n游戏时长：1小时1分1秒\n<color=red>恭喜通关，已解锁难度：噩梦</color>", Game.Label("text_info"));
        Assert.Equal(600, PlayerPrefs.GetInt("score_2", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("gamelevel4", 0));
        GameScene old = GameScene.instance;
        // Again reloads the game scene and gives a new GameScene instance; Return leaves the
        // scene, so defSys no longer exists.
        Game.player.Click("ClickBtnAgain");
        Engine.Run(0.1f);
        Assert.NotSame(old, GameScene.instance);
        GameScene.instance.GameOver();
        Game.player.Click("ClickBtnReturn");
        Engine.Run(0.3f);
        Assert.Null(Engine.Find("defSys"));
    }

    [Fact]
    public void TheSettingsWindowPausesTogglesAndLeaves()
    {
        Game.Start();
        Game.player.Click("ClickBtnConfig");
        // Opening settings pauses at once; the window then scales up over the next 0.3 s.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("音效：开", Game.Label("text_sound"));
        Engine.Run(0.3f);
        Assert.Equal(1, GameScene.instance.winConfig.transform.localScale.x, 3);
        Game.player.Click("ClickBtnSound");
        Game.player.Click("ClickBtnBgm");
        // Sound off is saved as -1, and music off stops the bgm source.
        Assert.Equal(-1, PlayerPrefs.GetInt("sound", 1));
        Assert.Equal("音乐：关", Game.Label("text_bgm"));
        Assert.False(SoundMgr.instance.bgm.isPlaying);
        Game.player.Click("ClickBtnContinue");
        Engine.Run(0.3f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameScene.instance.winConfig.activeSelf);
        PlayerPrefs.SetInt("score_2", 0);
        DefSys.instance.score = 40;
        Game.player.Click("ClickBtnReturn_Config");
        Engine.Run(0.3f);
        // Leaving from settings saves the current score as the level's best.
        Assert.Equal(40, PlayerPrefs.GetInt("score_2", 0));
        Assert.Null(Engine.Find("defSys"));
        Game.Start();
        DefSys.instance.score = 50;
        Game.player.Click("ClicBtnExit");
        Assert.True(Engine.quit);
        Assert.Equal(50, PlayerPrefs.GetInt("score_2", 0));
        // Reset so later tests do not see a quit request.
        Engine.quit = false;
    }

    [Fact]
    public void ATipFadesThroughItsCurveAndHides()
    {
        Game.Start();
        Text tip = GameScene.instance.text_tip;
        // The text is set at once; at 0.5 s the tip is fully opaque and by 1.1 s it is hidden.
        GameScene.instance.ShowTip("hello", 1);
        Assert.Equal("hello", tip.text);
        Engine.Run(0.5f);
        Assert.Equal(1, tip.color.a, 3);
        Engine.Run(0.6f);
        Assert.False(tip.gameObject.activeSelf);
    }

    [Fact]
    public void SoundReusesSourcesUnlessOff()
    {
        Game.Start();
        SoundMgr.instance.PlaySound("bz_1");
        int sources = SoundMgr.instance.gameObject.GetComponents<AudioSource>().Length;
        // One frame lets the first non-looping source finish, so the next sound takes it again
        // instead of adding a source.
        Engine.Frame();
        Assert.Contains("[sound] bz_1", Game.Output(() => SoundMgr.instance.PlaySound("bz_1")));
        Assert.Equal(sources, SoundMgr.instance.gameObject.GetComponents<AudioSource>().Length);
        SoundMgr.instance.IsOn = -1;
        Assert.Equal("", Game.Output(() => SoundMgr.instance.PlaySound("bz_1")));
        SoundMgr.instance.UpdateBgm(-1);
        Assert.False(SoundMgr.instance.bgm.isPlaying);
        SoundMgr.instance.UpdateBgm(1);
        Assert.True(SoundMgr.instance.bgm.isPlaying && SoundMgr.instance.bgm.loop);
    }

    [Fact]
    public void TextsComeFromLangAndUnknownKeysComeBack()
    {
        Assert.Equal("资源不足", LangMgr.instance.Get("资源不足"));
        // An unknown key comes back as itself and is also written to the console.
        Assert.Equal("no such key", LangMgr.instance.Get("no such key"));
        Assert.Contains("no such key", Game.Output(() => LangMgr.instance.Get("no such key")));
    }

    [Fact]
    public void SpritesComeByName()
    {
        Game.Start();
        Assert.Equal("shape_2", ImgMgr.instance.Get("shape_2").name);
        Assert.Null(ImgMgr.instance.Get("no such sprite"));
    }

    [Fact]
    public void ThePoolReusesInactiveCopiesAndEffectsHide()
    {
        Game.Start();
        GameObject ef = PrefabPool.Create("ef_bz", Vector3.one, null);
        // The effect hides itself within 0.6 s, and its copy stays in the pool.
        Engine.Run(0.6f);
        Assert.False(ef.activeSelf);
        // The hidden copy is handed out again; while it is active the next request builds a new
        // one, and after Remove and Clear a fresh copy is built.
        Assert.Same(ef, PrefabPool.Create("ef_bz", Vector3.one, null));
        Assert.NotSame(ef, PrefabPool.Create("ef_bz", Vector3.one, null));
        PrefabPool.Remove(ef);
        PrefabPool.Clear();
        Assert.NotSame(ef, PrefabPool.Create("ef_bz", Vector3.one, null));
    }

    public class Waiter : MonoBehaviour
    {
        public int resumed;

        public IEnumerator Wait(CustomYieldInstruction instruction)
        {
            yield return instruction;
            // Records the frame on which the wait released the coroutine.
            resumed = Engine.frame;
        }
    }

    [Fact]
    public void EachWaitHoldsUntilItsTweenState()
    {
        Game.Start();
        Image img = new GameObject("img").AddComponent<Image>();
        int completed = 0;
        // A 0.5 s fill tween whose completion frame is noted, and a 10 s scale tween that is
        // killed later.
        Tweener tween = img.DOFillAmount(0, 0.5f);
        tween.onComplete = () => completed = Engine.frame;
        Tweener killed = img.transform.DOScale(2, 10);
        var waits = new CustomYieldInstruction[]
        {
            new DOTweenCYInstruction.WaitForStart(tween),
            new DOTweenCYInstruction.WaitForPosition(tween, 0.25f),
            new DOTweenCYInstruction.WaitForCompletion(tween),
            new DOTweenCYInstruction.WaitForElapsedLoops(tween, 1),
            new DOTweenCYInstruction.WaitForKill(killed),
            new DOTweenCYInstruction.WaitForRewind(killed),
        };
        Waiter[] waiters = Array.ConvertAll(waits, i => new GameObject("w").AddComponent<Waiter>());
        int start = Engine.frame;
        for (int i = 0; i < waits.Length; i++)
        {
            waiters[i].StartCoroutine(waiters[i].Wait(waits[i]));
        }
        Engine.Run(1);
        // WaitForStart releases on the first frame after starting; the quarter-way position comes
        // several frames later, and the range allows for frame timing.
        Assert.Equal(start + 1, waiters[0].resumed);
        Assert.InRange(waiters[1].resumed, start + 7, start + 9);
        // Completion and one elapsed loop both release on the frame on which onComplete runs.
        Assert.Equal(completed, waiters[2].resumed);
        Assert.Equal(completed, waiters[3].resumed);
        // Nothing has killed or rewound the scale tween yet, so neither wait has released.
        Assert.Equal(0, waiters[4].resumed + waiters[5].resumed);
        img.transform.DOKill();
        Engine.Frame();
        // Killing the tween releases both the kill wait and the rewind wait on the next frame.
        Assert.Equal(Engine.frame, waiters[4].resumed);
        Assert.Equal(Engine.frame, waiters[5].resumed);
    }

    [Fact]
    public void ProfileLooksUpById()
    {
        Assert.True(ProfileMgr.instance.GetBulletData(4).zhuizong);
        Assert.Equal(2, ProfileMgr.instance.GetEnemyData(2).movetype);
        Assert.Equal(3, ProfileMgr.instance.GetGameLevelData(3).gamelevel);
        // An unknown id gives null from each lookup.
        Assert.Null(ProfileMgr.instance.GetBulletData(99));
        Assert.Null(ProfileMgr.instance.GetEnemyData(99));
        Assert.Null(ProfileMgr.instance.GetGameLevelData(99));
    }
}
