/*
 * Drives a player projectile from drag preview to flight. Init resets a pooled object to an
 * enlarged, half-transparent state with no collider, so it cannot hit anything while being
 * dragged. Deploy, called when the projectile is dropped on the pad, picks a homing target if the
 * data asks for one. Update then shrinks it for 0.2 s and flies it along its local y axis, either
 * straight or steering toward the target. Homing projectiles hit by distance, while straight ones
 * rely on the BoxCollider2D that Update enables after the shrink. Init must run before Deploy,
 * because Deploy uses the cached Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bullet : MonoBehaviour
{
    /// <summary>
    /// 是否已部署
    /// </summary>
    private bool isDeploy;

    /// <summary>
    /// 掉落完成
    /// </summary>
    private bool dropComplete;

    /// <summary>
    /// 出发到部署的过度时间
    /// </summary>
    private float t;

    private Image img;
    private TrailRenderer line;

    /// <summary>
    /// Size while dragged; it is lerped back to Vector3.one over the first 0.2 s after deployment.
    /// </summary>
    private Vector3 dragScale = new Vector3(5, 5, 1);
    private Vector3 originPos;
    private Enemy target;
    private bool zhuizong;
    /// <summary>
    /// Time to reach the target, set at Deploy as distance divided by speed. For example, a
    /// distance of 4 at spd 2 gives 2 s, so t_zhuizong, which adds deltaTime / duration each frame,
    /// reaches 1 after 2 s.
    /// </summary>
    private float duration_zhuizong;
    private float t_zhuizong;

    public BulletData bulletData;

    public void Init(BulletData bulletData)
    {
        isDeploy = dropComplete = false;
        t = 0;
        // Working copy of the homing flag; Deploy and Update may switch it off when no target
        // exists, while bulletData.zhuizong keeps the configured value.
        this.zhuizong = bulletData.zhuizong;

        // Components are looked up only on the first Init; later pooled reuses keep the cached
        // references.
        if (img == null)
        {
            img = GetComponent<Image>();
        }

        if (line == null)
        {
            line = GetComponentInChildren<TrailRenderer>();
        }

        img.sprite = ImgMgr.instance.Get(bulletData.img);
        img.color = new Color(1, 1, 1, 0.5f);
        line.enabled = false;
        transform.localScale = dragScale;
        transform.rotation = Quaternion.identity;
        t_zhuizong = 0;
        // The collider is off while dragging, so the preview cannot trigger Enemy or EnemyBullet
        // hits.
        GetComponent<BoxCollider2D>().enabled = false;
        this.bulletData = bulletData;
    }

    private void Update()
    {
        if (isDeploy)
        {
            t += Time.deltaTime;
            // For the first 0.2 s the projectile shrinks from dragScale and drifts upward at 2
            // units per second.
            if (t < 0.2f)
            {
                transform.localScale = Vector3.Lerp(dragScale, Vector3.one, t / 0.2f);
                transform.Translate(0, 2 * Time.deltaTime, 0);
            }
            else
            {
                t_zhuizong += Time.deltaTime / duration_zhuizong;
                if (zhuizong)
                {
                    // Coming within 0.5 units counts as a hit. Outside that range, the look
                    // rotation plus the 90° X tilt sets the facing used by the local-y Translate.
                    if (Vector3.Distance(transform.position, target.transform.position) > 0.5f)
                    {
                        transform.rotation = Quaternion.LookRotation(target.transform.position - transform.position, Vector3.forward);
                        transform.Rotate(90, 0, 0);

                        transform.Translate(0, bulletData.spd * Time.deltaTime, 0);
                        // The target died elsewhere, so the projectile retargets from its current
                        // position. If no target remains, it flies straight with its collider
                        // enabled so it can still hit by contact.
                        if (target.isDead)
                        {
                            t_zhuizong = 0;
                            originPos = transform.position;
                            target = EnemySys.instance.GetAtkTarget();
                            if (target == null)
                            {
                                transform.rotation = Quaternion.identity;
                                zhuizong = false;
                                GetComponent<Collider2D>().enabled = true;
                            }
                        }
                    }
                    else
                    {
                        // A homing hit kills the target outright, ignoring its typed hit points.
                        target.Dead();
                        BaoZha(true);
                    }
                }
                else
                {
                    transform.Translate(0, bulletData.spd * Time.deltaTime, 0);
                }

                // One-time switch at the end of the shrink: the trail is turned on, and the
                // collider is enabled only for projectiles that are not homing.
                if (!dropComplete)
                {
                    dropComplete = true;
                    GetComponent<BoxCollider2D>().enabled = !zhuizong;
                    line.enabled = true;
                }
                // t counts from deployment, so an unfinished projectile is removed after 5 s.
                if (t > 5)
                {
                    BaoZha(true);
                }
            }
        }
    }

    /// <summary>
    /// 部署
    /// </summary>
    public void Deploy()
    {
        // When no target is found, the projectile flies straight.
        if (bulletData.zhuizong)
        {
            originPos = transform.position;
            target = EnemySys.instance.GetAtkTarget();
            if (target == null)
            {
                zhuizong = false;
            }
            else
            {
                duration_zhuizong = Vector3.Distance(originPos, target.transform.position) / bulletData.spd;
            }
        }
        isDeploy = true;
        img.color = Color.white;

        SoundMgr.instance.PlaySound("fire_1");
    }

    private void ZhuiZong()
    {
    }

    /// <summary>
    /// Clearing isDeploy keeps a pooled copy idle until it is deployed again.
    /// </summary>
    public void BaoZha(bool showEf = true)
    {
        isDeploy = false;
        PrefabPool.Remove(gameObject);
    }
}
