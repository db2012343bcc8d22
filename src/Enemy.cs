/*
 * An enemy with typed hit points. Init sums the per-type values, sets rewards, picks a movement
 * strategy from moveType, and shows one icon per point of each type. Each frame, Update hands
 * movement to that strategy. A player projectile lowers each type by its matching attack value and
 * hides one icon per damaged type. When every type reaches zero the enemy dies; otherwise a hit
 * effect or a no-damage effect plays. Dead notifies EnemySys and DefSys before the object returns
 * to the pool.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// 需要打掉的血量
    /// </summary>
    [HideInInspector]
    public int[] hp;

    private int allHp;

    public GameLevelData gameleveldata;
    public Text text_hp;
    /// <summary>
    /// Icon pool filled in order; it needs at least as many entries as the sum of hp.
    /// </summary>
    public Image[] img_shapes;
    private Dictionary<int, List<Image>> dic_shapes;
    private Dictionary<int, List<Image>> dic_colors;
    public Image img_body;
    public Transform efPos;
    /// <summary>
    /// 奖励分数
    /// </summary>
    public int rwscore;

    /// <summary>
    /// 奖励资源
    /// </summary>
    public int rwsp;

    /// <summary>
    /// 优先级
    /// </summary>
    public int priority;

    /// <summary>
    /// 已死亡
    /// </summary>
    public bool isDead;

    /// <summary>
    /// 是不是目标
    /// </summary>
    public bool isTarget;

    public int moveType;

    public MoveStrategy moveStrategy;

    public void Init(int[] hp, int moveType, GameLevelData gameleveldata, int priority)
    {
        img_body.color = Color.white;
        // The caller's array is kept by reference, so hits change that same array.
        this.hp = hp;

        allHp = 0;
        foreach (int item in hp)
        {
            allHp += item;
        }
        this.gameleveldata = gameleveldata;

        this.priority = priority;
        isDead = false;
        isTarget = false;

        // Score scales with total points while the resource reward is flat. For example, hp {2,1}
        // with singleRwScore 10 gives 30.
        rwscore = allHp * gameleveldata.singleRwScore;
        rwsp = gameleveldata.singleRwSp;
        img_body.sprite = ImgMgr.instance.Get("enemy_" + moveType);

        this.moveType = moveType;
        // Unknown types move like type 1, but the body sprite is still enemy_<moveType>.
        switch (moveType)
        {
            case 1:
                moveStrategy = new MoveStrategy1(this);
                break;

            case 2:
                moveStrategy = new MoveStrategy2(this);
                break;

            case 3:
                moveStrategy = new MoveStrategy3(this);
                break;

            default:
                moveStrategy = new MoveStrategy1(this);
                break;
        }

        int cur = 0;
        dic_shapes = new Dictionary<int, List<Image>>();
        dic_colors = new Dictionary<int, List<Image>>();

        // Type i uses sprite index i+1 with a shape_ or color_ prefix, matching the tray's shape
        // mode.
        string name = GameScene.instance.useShape == 1 ? "shape_" : "color_";

        for (int i = 0; i < hp.Length; i++)
        {
            dic_shapes[i] = new List<Image>();
            dic_colors[i] = new List<Image>();
            // With hp {2,1}, icons 0 and 1 show type 1 and icon 2 shows type 2.
            for (int j = 0; j < hp[i]; j++)
            {
                img_shapes[cur].gameObject.SetActive(true);
                img_shapes[cur].sprite = ImgMgr.instance.Get(name + (i + 1));
                dic_shapes[i].Add(img_shapes[cur]);
                cur++;
            }
        }
    }

    private void Update()
    {
        moveStrategy.MoveUpdate();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Bullet bullet = other.GetComponent<Bullet>();
        if (bullet != null)
        {
            int hpBefore = 0;

            int hpAfter = 0;
            int typeHpBefore = 0;
            // The projectile's atk array must be at least as long as hp.
            for (int i = 0; i < hp.Length; i++)
            {
                hpBefore += hp[i];

                typeHpBefore = hp[i];
                // Clamped to 0..99; for example, hp 2 hit by atk 3 becomes 0.
                hp[i] = Mathf.Clamp(hp[i] - bullet.bulletData.atk[i], 0, 99);

                hpAfter += hp[i];

                // Per hit, only the first visible icon of each damaged type is hidden.
                if (typeHpBefore > 0 && bullet.bulletData.atk[i] > 0)
                {
                    foreach (Image item in dic_shapes[i])
                    {
                        if (item.gameObject.activeSelf)
                        {
                            item.gameObject.SetActive(false);
                            break;
                        }
                    }
                }
            }

            // Damage landed when the sum fell, or when it was already zero; a zero total after the
            // hit kills the enemy.
            if (hpBefore <= 0 || hpAfter < hpBefore)
            {
                if (hpAfter <= 0)
                {
                    Dead();
                }
                else
                {
                    SoundMgr.instance.PlaySound("bz_2");
                    PrefabPool.Create("ef_bz_2", efPos.position, transform.parent);

                    tw = img_body.DOColor(ColorMgr.instance.enemyDamage, 0.3f);
                    tw.SetEase(CurveMgr.instance.flash2);
                    tw.onComplete = () => { img_body.color = Color.white; };
                }
            }
            else
            {
                SoundMgr.instance.PlaySound("bz_3");
                PrefabPool.Create("ef_bz_3", efPos.position, transform.parent);
            }
            // The projectile is removed whether or not it did damage.
            bullet.BaoZha();
        }
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public void Dead()
    {
        // isDead is set first because homing projectiles check it to retarget.
        isDead = true;
        moveStrategy = null;
        dic_shapes = null;
        foreach (Image item in img_shapes)
        {
            item.gameObject.SetActive(false);
        }
        // Both systems are notified before the object goes back to the pool.
        EnemySys.instance.OnEnemyDead(this);
        DefSys.instance.OnEnemyDead(this);
        PrefabPool.Create("ef_bz", transform.position, transform.root);
        PrefabPool.Remove(gameObject);

        SoundMgr.instance.PlaySound("bz_1");
    }

    public Tweener tw;
}
