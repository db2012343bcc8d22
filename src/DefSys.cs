/*
 * Runs the player base. CreateLib sets the static instance, loads the level chosen by the
 * PlayerPrefs key "gamelevel" (default 2), builds one tray slot per projectile, and resets hp, sp,
 * score and their labels; it must run before any other member is used. Enemies and enemy shots
 * that touch the base reduce hp, and reaching 0 ends the game. AddSp and AddHp clamp values to the
 * level maxima and tween the bars. Enemy deaths add score and resources, Curve trades resources
 * for hp, and SaveScore writes the per-level best and the unlock flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DefSys : MonoBehaviour
{
    /// <summary>
    /// Assigned in CreateLib rather than Awake, so it stays null until CreateLib has run.
    /// </summary>
    public static DefSys instance;

    // 防御系统等级
    public int lv;

    // 防御值
    public int hp;

    // 资源
    public int sp;

    // 分数
    public int score;

    // 技能cd
    private float t;

    // 击败敌人数
    public int record_beatEnemy;

    // 获取资源总数
    public int record_getsp;

    // 坚持时间
    public float record_time;

    /// <summary>
    /// Localized label prefixes ending in a newline, built once in CreateLib and reused on every
    /// update.
    /// </summary>
    private string hpString;
    private string spString;
    private string scoreString;

    public Image launchPlatform;

    [SerializeField] private GameObject grid_bulletLib;

    [SerializeField] private Text text_hp;
    [SerializeField] private Image img_hp;
    [SerializeField] private Text text_sp;
    [SerializeField] private Image img_sp;
    [SerializeField] private Text text_score;
    [SerializeField] private Text text_curveHp;
    [SerializeField] private Text text_gameConfig;
    [SerializeField] private Text text_curgamelevel;

    public bool isDraging;

    private GameLevelData gameLevelData;

    public void CreateLib()
    {
        instance = this;

        // The level number defaults to 2 when no choice is stored.
        gameLevelData = ProfileMgr.instance.GetGameLevelData(PlayerPrefs.GetInt("gamelevel", 2));

        GameObject libPrefab = Resources.Load<GameObject>("Prefab/bulletLib");
        for (int i = 0; i < gameLevelData.bullets.Length; i++)
        {
            GameObject go = GameObject.Instantiate(libPrefab, grid_bulletLib.transform);
            BulletLib lib = go.GetComponent<BulletLib>();
            lib.Init(gameLevelData.bullets[i]);
        }

        launchPlatform.color = Color.clear;

        hpString = LangMgr.instance.Get("防守值") + "\n";

        spString = LangMgr.instance.Get("资源") + "\n";

        scoreString = LangMgr.instance.Get("得分") + "\n";

        hp = gameLevelData.maxHp;
        sp = gameLevelData.maxSp;
        score = 0;

        text_hp.text = hpString + hp;
        text_sp.text = spString + sp + " K";
        text_score.text = scoreString + score;

        // The fill is current over maximum; for example, hp 60 of 100 gives 0.6.
        img_hp.fillAmount = hp * 1.0f / gameLevelData.maxHp;
        img_sp.fillAmount = sp * 1.0f / gameLevelData.maxSp;

        text_curveHp.text = LangMgr.instance.Get("修复") + "[" + gameLevelData.cureHpCost + " ]";
        text_gameConfig.text = LangMgr.instance.Get("游戏设置");
        // The level number is appended before the lookup, so each level needs its own LangMgr
        // entry.
        text_curgamelevel.text = LangMgr.instance.Get("当前难度" + PlayerPrefs.GetInt("gamelevel", 2));
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        var enemy = other.GetComponent<Enemy>();
        if (enemy != null)
        {
            ShowDamageEf();

            // Enemy.Dead also calls OnEnemyDead here, so an enemy that reaches the base still pays
            // its score and resource reward.
            AddHp(-enemy.gameleveldata.enemyDamage);
            enemy.Dead();
        }
        var bullet = other.GetComponent<EnemyBullet>();
        if (bullet != null)
        {
            ShowDamageEf();

            AddHp(-bullet.atk);
            bullet.Dead();
        }
        // Checked after both kinds of contact, so whichever one brings hp to 0 ends the game.
        if (hp <= 0)
        {
            GameScene.instance.GameOver();
        }
    }

    public void AddSp(int sp)
    {
        // Skipping zero avoids restarting the bar tween when nothing changes.
        if (sp == 0)
        {
            return;
        }

        // The total is clamped, but record_getsp below adds the full gain. For example, sp 90 of
        // max 100 plus 30 becomes 100, yet the record grows by 30.
        this.sp = Mathf.Clamp(this.sp + sp, 0, gameLevelData.maxSp);
        text_sp.text = spString + this.sp + " K";
        // Killing the running tween stops overlapping fills from fighting when values change
        // quickly.
        img_sp.DOKill();
        img_sp.DOFillAmount(this.sp * 1.0f / gameLevelData.maxSp, 0.1f);

        if (sp > 0)
        {
            record_getsp += sp;
        }
    }

    public void AddHp(int hp)
    {
        this.hp = Mathf.Clamp(this.hp + hp, 0, gameLevelData.maxHp);
        text_hp.text = hpString + this.hp;
        img_hp.DOKill();
        img_hp.DOFillAmount(this.hp * 1.0f / gameLevelData.maxHp, 0.1f);
    }

    /// <summary>
    /// 修复
    /// </summary>
    public void Curve()
    {
        SoundMgr.instance.PlaySound("btn_1");
        // At full hp the repair is refused without charging anything.
        if (hp == gameLevelData.maxHp)
        {
            GameScene.instance.ShowTip(LangMgr.instance.Get("无需修复"), 1);
            return;
        }
        if (sp >= gameLevelData.cureHpCost)
        {
            AddSp(-gameLevelData.cureHpCost);
            // AddHp clamps to maxHp, so repair beyond the maximum is lost while the full cost is
            // still paid.
            AddHp(gameLevelData.cureHpVal);
        }
        else
        {
            GameScene.instance.ShowTip(LangMgr.instance.Get("资源不足"), 1);
        }
    }

    public void OnEnemyDead(Enemy enemy)
    {
        score += enemy.rwscore;
        text_score.text = scoreString + score;

        AddSp(enemy.rwsp);
        record_beatEnemy++;
    }

    /// <summary>
    /// 保存分数。       去重新的纪录 胜利记录
    /// </summary>
    public bool[] SaveScore()
    {
        // bs[0] means a new best for the current level. bs[1] means the win score was reached for
        // the first time; it sets gamelevel4, which is never cleared here, so bs[1] is true only
        // once.
        bool[] bs = new bool[2];
        int level = PlayerPrefs.GetInt("gamelevel", 2);
        int fs = PlayerPrefs.GetInt("score_" + level, 0);
        bs[0] = score > fs;
        if (bs[0])
        {
            PlayerPrefs.SetInt("score_" + level, score);
        }

        if (PlayerPrefs.GetInt("gamelevel4", 0) == 0 && score >= ProfileMgr.instance.GetWinScore())
        {
            PlayerPrefs.SetInt("gamelevel4", 1);
            bs[1] = true;
        }
        return bs;
    }

    private void ShowDamageEf()
    {
        Image img = GetComponent<Image>();
        tw = img.DOColor(ColorMgr.instance.defSysDamage, 0.3f);
        tw.SetEase(CurveMgr.instance.flash2);
        // The flash eases toward the damage colour, and the completion callback restores white.
        tw.onComplete = () => { img.color = Color.white; };
    }

    private Tweener tw;

    // Update is called once per frame
    private void Update()
    {
        // Accumulates scaled frame time for as long as the component is enabled.
        record_time += Time.deltaTime;
    }
}
