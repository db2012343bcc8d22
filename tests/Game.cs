// Test helpers: a game started through the example's scenes, and access to serialized state.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game for the tests through one shared Player. Start boots it once, sets the saved
/// preferences a level reads, reloads the game scene and runs a second of frames. The other helpers
/// build enemies, launch missiles, list active components and reach private members by reflection.
/// Tests share this static state, which is why the assembly turns parallel runs off.
/// </summary>
public static class Game
{
    public static readonly Player player = new Player();
    private static bool booted;

    // Starts a level past the story and the fade; the waves are stopped unless asked for.
    public static DefSys Start(int level = 2, bool waves = false)
    {
        // Boot runs once per test run; later starts only reset the preferences and reload the
        // scene.
        if (!booted)
        {
            booted = true;
            player.Boot();
        }
        PlayerPrefs.SetInt("gamelevel", level);
        PlayerPrefs.SetInt("isFirst", 1);
        PlayerPrefs.SetInt("useshape", -1);
        PlayerPrefs.SetInt("bgm", 1);
        SoundMgr.instance.IsOn = 1;
        Engine.quit = false;
        SceneManager.LoadScene("GameScene");
        Engine.Run(1);
        // Set after the run, so the stopped wave system is the one in the newly loaded scene.
        EnemySys.instance.enabled = waves;
        return DefSys.instance;
    }

    public static string Label(string name)
    {
        return Engine.Find(name).GetComponent<Text>().text;
    }

    public static List<T> Active<T>()
    {
        List<T> list = new List<T>();
        foreach (GameObject go in Engine.objects)
        {
            // Takes the first matching component of each active object, in engine order.
            if (go.activeInHierarchy && go.GetComponent<T>() != null)
            {
                list.Add(go.GetComponent<T>());
            }
        }
        return list;
    }

    // An enemy made by EnemySys, then given the wanted hit points and position.
    public static Enemy Enemy(int type, int[] hp, float x, float y)
    {
        Call(EnemySys.instance, "CreateEnemy", type);
        List<Enemy> enemys = Get<List<Enemy>>(EnemySys.instance, "enemys");
        // CreateEnemy appends to the private enemys list, so the newest enemy is its last entry.
        Enemy e = enemys[enemys.Count - 1];
        e.transform.position = new Vector3(x, y, 0);
        // Every shape icon is hidden before Init, so the icons left showing are only the ones Init
        // turns on for the given hit points.
        foreach (Image icon in e.img_shapes)
        {
            icon.gameObject.SetActive(false);
        }
        e.Init(hp, type, e.gameleveldata, e.priority);
        return e;
    }

    public static void Launch(int slot, float x)
    {
        player.Drag(slot);
        player.Over(x, -3.5f);
        player.Drop();
    }

    public static string Output(System.Action action)
    {
        TextWriter console = System.Console.Out;
        StringWriter w = new StringWriter();
        System.Console.SetOut(w);
        action();
        System.Console.SetOut(console);
        return w.ToString();
    }

    public static T Get<T>(object target, string field)
    {
        // Only non-public instance fields are found; for a public name GetField gives null and the
        // call throws.
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    public static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
    }
}
