/*
 * One tray slot per projectile id; each slot lets the player drag a pooled Bullet onto the launch
 * pad. A drag starts only when enough resources are available and the slot has no drag in
 * progress. While the pointer is over the object named launchPlatform, the pad is highlighted. A
 * counter and a flag, both static and shared by every slot, decide when to show and hide the
 * highlight. Releasing on the pad deploys the projectile and charges its cost. Releasing anywhere
 * else removes it without any charge.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BulletLib : MonoBehaviour,
    IBeginDragHandler,
    IDragHandler,
    IEndDragHandler
{
    public int id;

    [Space(10)]
    public Text text_name;

    public Text text_cost;
    public Image img_cd;
    public Image img_body;
    public Image img_shape;

    private GameObject go_bullet;
    private Bullet bullet;
    private Camera cmr;
    private BulletData bulletData;

    private float cd;

    public void Init(int id)
    {
        this.id = id;
        bulletData = ProfileMgr.instance.GetBulletData(id);

        img_body.sprite = ImgMgr.instance.Get(bulletData.img);
        text_name.text = bulletData.name;
        text_cost.text = bulletData.cost + " K";
        // Pointer positions are converted with the root Canvas's worldCamera, so the tray must sit
        // under a Canvas that has one set.
        cmr = transform.root.GetComponent<Canvas>().worldCamera;

        cd = bulletData.cd;

        // In shape mode the slot overlays sprite shape_<id>; if that sprite is missing, the
        // overlay stays hidden.
        if (GameScene.instance.useShape == 1)
        {
            var shape = ImgMgr.instance.Get("shape_" + id);
            if (shape != null)
            {
                img_shape.sprite = shape;
                img_shape.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shared by all slots: how many drags are currently over the pad, kept between 0 and 5.
    /// </summary>
    private static int inplatformcount = 0;
    /// <summary>
    /// Per-slot flag, so one drag is counted only once on entering the pad and once on leaving it.
    /// </summary>
    private bool isIn;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Cost is only checked here and is deducted at the drop. For example, sp 30 against cost
        // 20 allows the drag.
        if (DefSys.instance.sp < bulletData.cost)
        {
            GameScene.instance.ShowTip(LangMgr.instance.Get("资源不足"), 1);
            return;
        }
        // A slot carries at most one dragged projectile at a time.
        if (bullet != null)
        {
            return;
        }
        Vector3 position = cmr.ScreenToWorldPoint(eventData.position);
        position.z = 0;
        // The projectile is parented two levels above the slot, outside the tray's own layout.
        var go = PrefabPool.Create("bullet", position, transform.parent.parent);
        bullet = go.GetComponent<Bullet>();
        bullet.transform.position = position;
        bullet.Init(bulletData);
    }

    private static bool isShowPlatform;

    public void OnDrag(PointerEventData eventData)
    {
        if (bullet == null)
        {
            return;
        }

        Vector3 position = cmr.ScreenToWorldPoint(eventData.position);
        position.z = 0;
        bullet.transform.position = position;
        // The pad is recognised by its GameObject name, so renaming that object stops both
        // highlighting and deployment.
        if (eventData.pointerCurrentRaycast.gameObject != null && eventData.pointerCurrentRaycast.gameObject.name == "launchPlatform")
        {
            if (!isIn)
            {
                isIn = true;
                inplatformcount = Mathf.Clamp(inplatformcount + 1, 0, 5);
            }
            // The static flag makes the highlight colour change only on state transitions, not on
            // every drag frame.
            if (!isShowPlatform && inplatformcount > 0)
            {
                DefSys.instance.launchPlatform.color = Color.white;
                isShowPlatform = true;
            }
        }
        else
        {
            if (isIn)
            {
                isIn = false;
                inplatformcount = Mathf.Clamp(inplatformcount - 1, 0, 5);
            }
            if (isShowPlatform && inplatformcount == 0)
            {
                isShowPlatform = false;
                DefSys.instance.launchPlatform.color = Color.clear;
            }
        }
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        if (bullet == null)
        {
            return;
        }

        // Only a drag still over the pad leaves the count.
        inplatformcount = Mathf.Clamp(inplatformcount - (isIn ? 1 : 0), 0, 5);

        if (eventData.pointerCurrentRaycast.gameObject == null)
        {
            bullet.BaoZha(false);
        }
        else
        {
            if (eventData.pointerCurrentRaycast.gameObject.name == "launchPlatform")
            {
                bullet.Deploy();
                cd = bulletData.cd;
                // Charged after Deploy; AddSp clamps the total at 0.
                DefSys.instance.AddSp(-bulletData.cost);
            }
            else
            {
                bullet.BaoZha(false);
            }
        }
        // Clearing the reference lets this slot start a new drag.
        bullet = null;
        isIn = false;

        if (isShowPlatform && inplatformcount == 0)
        {
            isShowPlatform = false;
            DefSys.instance.launchPlatform.color = Color.clear;
        }
    }
}
