// The rules, branches and error paths that the jobs rest on.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the limits and side branches behind the features: refused drags, typed damage, caps on
/// resources and repair, saved scores, the homing target order and the order of wave stages, all
/// through the shared Game helpers.
/// </summary>
public class RuleTests
{
    [Fact]
    public void DragsAreRefusedForWantOfResourcesOncePerSlotAndFreeOffThePad()
    {
        DefSys def = Game.Start();
        // 5 is below slot 0's cost of 10, so the drag is refused with a tip and no missile.
        def.sp = 5;
        Game.player.Drag(0);
        Assert.Equal("资源不足", GameScene.instance.text_tip.text);
        Assert.Empty(Game.Active<Bullet>());
        def.sp = 100;
        Game.player.Drag(0);
        // A second drag on the same slot while one is held adds no missile.
        Game.player.Drag(0);
        Assert.Single(Game.Active<Bullet>());
        Game.player.Over(0, 2);
        // Dropping away from the pad removes the missile and charges nothing.
        Game.player.Drop();
        Assert.Empty(Game.Active<Bullet>());
        Assert.Equal(100, def.sp);
    }

    [Fact]
    public void TypedDamageHitsOrDoesNothing()
    {
        DefSys def = Game.Start();
        // Slot 0's missile only takes points from the first hp entry: the enemy without one is
        // untouched, the other drops from 2 to 1, and no one dies, so the score stays 0.
        Enemy immune = Game.Enemy(1, new[] { 0, 1, 0 }, -2, 1);
        Enemy hurt = Game.Enemy(1, new[] { 2, 0, 0 }, 2, 1);
        Game.Launch(0, -2);
        Game.Launch(0, 2);
        Engine.Run(2);
        Assert.Equal(new[] { 0, 1, 0 }, immune.hp);
        Assert.False(immune.isDead);
        Assert.NotNull(Engine.Find("ef_bz_3"));
        Assert.Equal(new[] { 1, 0, 0 }, hurt.hp);
        Assert.Single(System.Array.FindAll(hurt.img_shapes, i => i.gameObject.activeSelf));
        Assert.NotNull(Engine.Find("ef_bz_2"));
        Assert.Equal(0, def.score);
        Assert.Empty(Game.Active<Bullet>());
    }

    [Fact]
    public void AMissileOfNineAttackPassesThroughEnemyShots()
    {
        Game.Start();
        EnemyBullet shot = PrefabPool.Create("enemy_bullet", new Vector3(0, 1, 0), EnemySys.instance.transform).GetComponent<EnemyBullet>();
        shot.Init(10);
        // Slot 4's missile destroys the shot and keeps flying.
        Game.Launch(4, 0);
        Engine.Run(1.5f);
        Assert.False(shot.gameObject.activeSelf);
        Assert.Single(Game.Active<Bullet>());
    }

    [Fact]
    public void AHomingMissileRetargetsThenFliesStraight()
    {
        Game.Start();
        Enemy first = Game.Enemy(1, new[] { 1, 0, 0 }, 2, 3);
        Enemy second = Game.Enemy(1, new[] { 1, 0, 0 }, -2, 3);
        Game.Launch(3, 0);
        Engine.Run(0.5f);
        Assert.True(first.isTarget);
        // When its target dies, the homing missile turns to the next untargeted enemy; with none
        // left, it keeps its collider on and is gone within five seconds.
        first.Dead();
        Engine.Run(0.1f);
        Assert.True(second.isTarget);
        second.Dead();
        Engine.Run(0.1f);
        Bullet bullet = Game.Active<Bullet>()[0];
        Assert.True(bullet.GetComponent<BoxCollider2D>().enabled);
        Engine.Run(5);
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void ResourcesAndRepairKeepToTheLevelsLimits()
    {
        DefSys def = Game.Start();
        def.sp = 90;
        int got = def.record_getsp;
        // Resources cap at the level's 100, but record_getsp counts the whole 30 gained.
        def.AddSp(30);
        Assert.Equal(100, def.sp);
        Assert.Equal(got + 30, def.record_getsp);
        // Repair is refused at full hp; at 95 hp it fills only to the cap of 100 and still costs
        // 30.
        def.Curve();
        Assert.Equal(100, def.sp);
        Assert.Equal("防守值已满，无需修复", GameScene.instance.text_tip.text);
        def.hp = 95;
        def.Curve();
        Assert.Equal(100, def.hp);
        Assert.Equal(70, def.sp);
        def.hp = 50;
        def.sp = 20;
        def.Curve();
        Assert.Equal(50, def.hp);
        Assert.Equal("资源不足", GameScene.instance.text_tip.text);
    }

    [Fact]
    public void ScoresAreSavedPerLevelAndTheFirstWinOnce()
    {
        DefSys def = Game.Start(3);
        PlayerPrefs.SetInt("score_3", 100);
        PlayerPrefs.SetInt("gamelevel4", 0);
        def.score = 50;
        // SaveScore gives two flags: a new best for the level, and a first win that sets
        // gamelevel4. 50 gives neither; 500 gives both; 600 is a new best, but gamelevel4 is
        // already set.
        Assert.Equal(new[] { false, false }, def.SaveScore());
        def.score = 500;
        Assert.Equal(new[] { true, true }, def.SaveScore());
        Assert.Equal(500, PlayerPrefs.GetInt("score_3", 0));
        def.score = 600;
        Assert.Equal(new[] { true, false }, def.SaveScore());
    }

    [Fact]
    public void TheTimePlayedIsWrittenInHoursMinutesAndSeconds()
    {
        Game.Start();
        WinResult win = GameScene.instance.winResult.GetComponent<WinResult>();
        Assert.Equal("45秒", Game.Call(win, "GetTimeString", 45));
        Assert.Equal("2分5秒", Game.Call(win, "GetTimeString", 125));
        Assert.Equal("1小时0分0秒", Game.Call(win, "GetTimeString", 3600));
    }

    [Fact]
    public void TheHomingTargetIsTheHighestPriorityUntargetedEnemy()
    {
        Game.Start();
        Enemy low = Game.Enemy(1, new[] { 1, 0, 0 }, 0, 0);
        Enemy charging = Game.Enemy(2, new[] { 1, 0, 0 }, 0, 4);
        Enemy wanderer = Game.Enemy(2, new[] { 1, 0, 0 }, 0, 3);
        // Raised to priority 3, the charging enemy is picked first. Each pick marks its enemy, so
        // the wanderer comes next, then the type-1 enemy, then null.
        charging.moveStrategy.priority = 3;
        Assert.Same(charging, EnemySys.instance.GetAtkTarget());
        Assert.Same(wanderer, EnemySys.instance.GetAtkTarget());
        Assert.Same(low, EnemySys.instance.GetAtkTarget());
        Assert.Null(EnemySys.instance.GetAtkTarget());
    }

    [Fact]
    public void WaveStagesGoOneTwoThreeFourAndBackToThree()
    {
        Game.Start(2, true);
        EnemySys sys = EnemySys.instance;
        var seen = new List<int>();
        for (int i = 0; i < 5; i++)
        {
            // Setting stepT high and killing every enemy lets each 5.1 s run end the current
            // stage; after stage 4 the waves go back to 3.
            Scenes.Set(sys, "stepT", 1000f);
            foreach (Enemy e in Game.Active<Enemy>())
            {
                e.Dead();
            }
            Engine.Run(5.1f);
            seen.Add(Game.Get<int>(sys, "curStep"));
        }
        Assert.Equal(new[] { 2, 3, 4, 3, 4 }, seen);
    }
}
