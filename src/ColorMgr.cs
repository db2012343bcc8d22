/*
 * Exposes inspector-set damage and attack colours through a static instance assigned in Awake.
 */
using UnityEngine;

public class ColorMgr : MonoBehaviour
{
    public static ColorMgr instance;
    public Color defSysDamage;
    public Color enemyDamage;
    public Color atk;

    private void Awake()
    {
        instance = this;
    }
}
