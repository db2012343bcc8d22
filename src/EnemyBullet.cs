/*
 * An enemy shot that falls at 1.25 units per second. DefSys reads atk when it reaches the base,
 * and it is destroyed by any player projectile.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    public int atk;

    /// <summary>
    /// 爆炸位置
    /// </summary>
    public Transform efPos;

    public void Init(int atk)
    {
        this.atk = atk;
    }

    private void Update()
    {
        transform.Translate(0, -1.25f * Time.deltaTime, 0);
    }

    /// <summary>
    /// 碰撞到子弹时，自己击毁。
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        var bullet = other.GetComponent<Bullet>();
        if (bullet != null)
        {
            Dead();
            // atk is reused to sum the projectile's attack. For example, {3,3,2} gives 8, which is
            // below 9, so that projectile is removed as well; stronger ones pass through.
            atk = 0;
            foreach (var item in bullet.bulletData.atk)
            {
                atk += item;
            }
            if (atk < 9)
            {
                PrefabPool.Remove(other.gameObject);
            }
        }
    }

    public void Dead()
    {
        SoundMgr.instance.PlaySound("bz_2");
        PrefabPool.Create("ef_bz_2", transform.position, transform.root);
        PrefabPool.Remove(gameObject);
    }
}
