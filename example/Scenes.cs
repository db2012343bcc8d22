// The host's part of the engine data: builds each scene and prefab that the scripts load by name.
// The field, in world units: x from -3 to 3, enemies enter at y = 5, the base's top edge at y = -4,
// the launch pad is the band y -4 to -3.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Engine.Load calls a scene builder after clearing the old scene.
    /// Resources.Load&lt;GameObject&gt; builds a prefab from the part of its path after the first
    /// "/".
    /// </summary>
    public static void Register()
    {
        Engine.scenes["FirstScene"] = FirstScene;
        // StartMenu builds nothing, so loading it only clears away the objects not kept across
        // loads.
        Engine.scenes["StartMenu"] = () => { };
        Engine.scenes["GameScene"] = GameScene;
        Engine.prefabs["bulletLib"] = BulletLib;
        Engine.prefabs["bullet"] = Bullet;
        Engine.prefabs["enemy"] = Enemy;
        Engine.prefabs["enemy_bullet"] = EnemyBullet;
        foreach (string ef in new[] { "ef_bz", "ef_bz_2", "ef_bz_3" })
        {
            // Each loop pass has its own ef, so every builder names its own effect; all three
            // effects last 0.5 seconds.
            Engine.prefabs[ef] = () =>
            {
                Ef_bz bz = Make(ef, null).AddComponent<Ef_bz>();
                bz.duration = 0.5f;
                return bz.gameObject;
            };
        }
    }

    private static void FirstScene()
    {
        Make("FirstScene", null).AddComponent<FirstScene>();
        // The sprites are one per bullet image named in the profile data, then enemy_1 to 3,
        // shape_1 to 3 and color_1 to 3, so two bullets give 11 sprites.
        List<Sprite> sprites = new List<Sprite>();
        foreach (BulletData b in ProfileMgr.instance.proFileData.bullets)
        {
            sprites.Add(new Sprite { name = b.img });
        }
        foreach (string kind in new[] { "enemy_", "shape_", "color_" })
        {
            for (int i = 1; i <= 3; i++)
            {
                sprites.Add(new Sprite { name = kind + i });
            }
        }
        Set(Make("ImgMgr", null).AddComponent<ImgMgr>(), "imgs", sprites.ToArray());
    }

    private static void GameScene()
    {
        // The UI hangs under one Canvas root, which Engine.Load wakes together with all its
        // children; the camera is a root of its own.
        GameObject root = Make("Canvas", null);
        Canvas canvas = root.AddComponent<Canvas>();
        GameScene scene = root.AddComponent<GameScene>();
        canvas.worldCamera = Make("Main Camera", null).AddComponent<Camera>();
        Transform ui = root.transform;

        ColorMgr colors = Make("ColorMgr", ui).AddComponent<ColorMgr>();
        colors.defSysDamage = new Color(1, 0, 0);
        colors.enemyDamage = new Color(1, 0.5f, 0.5f);
        colors.atk = new Color(1, 0.3f, 0);
        CurveMgr curves = Make("CurveMgr", ui).AddComponent<CurveMgr>();
        // fade rises from 0 to 1. flash and flash2 peak at 1 halfway and fall back, and back holds
        // 1 from 0.1 to 0.8. With straight lines between keys, flash gives 0.5 at 0.25.
        curves.fade = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        curves.flash = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        curves.flash2 = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        curves.back = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.1f, 1), new Keyframe(0.8f, 1), new Keyframe(1, 0));

        // Centred at y = -4.5, the 6 by 1 box spans x -3 to 3 and y -5 to -4, so its top edge is
        // the bottom line of the field.
        GameObject def = Make("defSys", ui, 0, -4.5f);
        // Each kind has its own layer: enemies 8, enemy bullets 9, bullets 10, the base 11.
        def.layer = 11;
        def.AddComponent<Image>();
        def.AddComponent<BoxCollider2D>().size = new Vector2(6, 1);
        DefSys defSys = def.AddComponent<DefSys>();
        // The pad at y = -3.5 covers the band -4 to -3 that Player.Over tests.
        defSys.launchPlatform = Make("launchPlatform", ui, 0, -3.5f).AddComponent<Image>();
        // The tray row y = -5.5 is where Player.Drag presses its slots.
        Set(defSys, "grid_bulletLib", Make("grid", ui, 0, -5.5f));
        foreach (string label in new[] { "text_hp", "text_sp", "text_score", "text_curveHp", "text_gameConfig", "text_curgamelevel" })
        {
            // Each label's object is named like the DefSys field it fills, and that name is what
            // Player.Show prints.
            Set(defSys, label, Label(label, ui));
        }
        Set(defSys, "img_hp", Make("img_hp", ui).AddComponent<Image>());
        Set(defSys, "img_sp", Make("img_sp", ui).AddComponent<Image>());

        GameObject sys = Make("enemySys", ui);
        EnemySys enemySys = sys.AddComponent<EnemySys>();
        // These anchors mark an entry line at y = 5 from x -2.5 to 2.5, and the corners of a box
        // from (-2.5, 0) to (2.5, 4).
        enemySys.left = Make("left", sys.transform, -2.5f, 5).transform;
        enemySys.right = Make("right", sys.transform, 2.5f, 5).transform;
        enemySys.bottomLeft = Make("bottomLeft", sys.transform, -2.5f, 0).transform;
        enemySys.topRight = Make("topRight", sys.transform, 2.5f, 4).transform;

        CanvasGroup black = Make("black", ui).AddComponent<CanvasGroup>();
        GameObject result = Make("winResult", ui);
        // Built inactive, so the wake-up in Engine.Load skips this window and its children.
        result.SetActive(false);
        WinResult win = result.AddComponent<WinResult>();
        win.text_maxScore = Label("text_maxScore", result.transform);
        win.text_maxScore.gameObject.SetActive(false);
        win.text_score = Label("text_score", result.transform);
        win.text_info = Label("text_info", result.transform);
        // WinResult and GameScene share this one CanvasGroup.
        win.imgblack = black;
        GameObject config = Make("winConfig", ui);
        config.SetActive(false);
        config.AddComponent<CanvasGroup>();

        scene.defSys = defSys;
        scene.enemySys = enemySys;
        scene.imgblack = black;
        scene.winResult = result;
        scene.winConfig = config;
        scene.text_sound = Label("text_sound", config.transform);
        scene.text_bgm = Label("text_bgm", config.transform);
        scene.text_tip = Label("text_tip", ui);
        // The tip starts fully transparent as well as hidden, so a fade on it starts from alpha 0.
        scene.text_tip.color = new Color(1, 1, 1, 0);
        scene.text_tip.gameObject.SetActive(false);
        scene.text_story = Label("text_story", ui);
        scene.text_story.gameObject.SetActive(false);
    }

    private static GameObject BulletLib()
    {
        GameObject go = Make("bulletLib", null);
        BulletLib lib = go.AddComponent<BulletLib>();
        lib.text_name = Label("text_name", go.transform);
        lib.text_cost = Label("text_cost", go.transform);
        lib.img_cd = Make("img_cd", go.transform).AddComponent<Image>();
        lib.img_body = Make("img_body", go.transform).AddComponent<Image>();
        lib.img_shape = Make("img_shape", go.transform).AddComponent<Image>();
        lib.img_shape.gameObject.SetActive(false);
        return go;
    }

    private static GameObject Bullet()
    {
        GameObject go = Make("bullet", null);
        go.layer = 10;
        go.AddComponent<Image>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.4f);
        go.AddComponent<Bullet>();
        Make("trail", go.transform).AddComponent<TrailRenderer>();
        return go;
    }

    private static GameObject Enemy()
    {
        GameObject go = Make("enemy", null);
        go.layer = 8;
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        Enemy enemy = go.AddComponent<Enemy>();
        enemy.img_body = Make("body", go.transform).AddComponent<Image>();
        // There are always three icon slots, all named "icon" and all off at first. Engine.Find by
        // that name gives only the first of them, and Player.Show counts from 0 to 3.
        enemy.img_shapes = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            enemy.img_shapes[i] = Make("icon", go.transform).AddComponent<Image>();
            enemy.img_shapes[i].gameObject.SetActive(false);
        }
        enemy.efPos = Make("efPos", go.transform).transform;
        return go;
    }

    private static GameObject EnemyBullet()
    {
        GameObject go = Make("enemy_bullet", null);
        go.layer = 9;
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        go.AddComponent<EnemyBullet>().efPos = Make("efPos", go.transform).transform;
        return go;
    }

    private static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        // Each object is placed at (x, y, 0), or at the origin when x and y are left out; a null
        // parent makes it a scene root, which Engine.Load wakes along with its children.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    private static Text Label(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    // Sets a serialized private field, as the engine does when it loads a scene.
    public static void Set(object target, string field, object value)
    {
        // Looks only for non-public instance fields. A public field, a private field of a base
        // class or a misspelt name makes GetField return null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
