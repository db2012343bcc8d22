/*
 * Holds inspector-edited easing curves behind a static instance assigned in Awake, for use by
 * tweens elsewhere.
 */
using UnityEngine;

public class CurveMgr : MonoBehaviour
{
    public static CurveMgr instance;
    public AnimationCurve flash;
    public AnimationCurve fade;
    public AnimationCurve back;
    public AnimationCurve flash2;

    private void Awake()
    {
        instance = this;
    }
}
