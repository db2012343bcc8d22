// The host's part of the player: pointer drags on the tray, button presses and the screen as text.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player
{
    /// <summary>
    /// One pointer event serves a whole drag. Drag sets it up, Over moves it and sets what it hits,
    /// and Drop passes on whatever the last call left, so the calls must come in that order.
    /// </summary>
    private readonly PointerEventData pointer = new PointerEventData();
    private BulletLib dragged;

    public void Boot()
    {
        // LoadScene only queues the name for the next frame to build, so the scene table must be
        // filled first.
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("FirstScene");
        Engine.Run(0.2f);
    }

    // The pointer presses on tray slot SLOT (0 first) and begins dragging it.
    public void Drag(int slot)
    {
        // Slots are the active objects that carry a BulletLib, taken in Engine.objects order; a
        // slot past the last one throws.
        dragged = Engine.objects.FindAll(go => go.activeInHierarchy && go.GetComponent<BulletLib>() != null)[slot].GetComponent<BulletLib>();
        // Slot 0 is pressed at x = -2.5 and each next slot one unit to the right, on the grid's
        // row y = -5.5; slot 3 gives (0.5, -5.5).
        pointer.position = new Vector2(-2.5f + slot, -5.5f);
        // Clearing the hit keeps a launch-pad hit left from an earlier drag out of the press.
        pointer.pointerCurrentRaycast.gameObject = null;
        dragged.OnBeginDrag(pointer);
    }

    // The raycast finds the launch pad when the pointer lies on it.
    public void Over(float x, float y)
    {
        pointer.position = new Vector2(x, y);
        // This is the pad's band, edges included: (2, -3) is on it, while (2, -2.9) and (3.1,
        // -3.5) are not.
        bool onPad = Math.Abs(x) <= 3 && y >= -4 && y <= -3;
        pointer.pointerCurrentRaycast.gameObject = onPad ? Engine.Find("launchPlatform") : null;
        dragged.OnDrag(pointer);
    }

    /// <summary>
    /// Ends the drag at the position and hit left by the last Over, or by Drag if no Over came
    /// between.
    /// </summary>
    public void Drop()
    {
        ((IEndDragHandler)dragged).OnEndDrag(pointer);
    }

    // Presses the button wired to a public method of a script in the scene.
    public void Click(string method)
    {
        foreach (GameObject go in Engine.objects.ToArray())
        {
            // Inactive objects are skipped, but a disabled script on an active object still
            // counts.
            foreach (MonoBehaviour b in go.activeInHierarchy ? go.GetComponents<MonoBehaviour>() : new MonoBehaviour[0])
            {
                // Without binding flags GetMethod finds only public methods. The first match,
                // searching objects and then their components in order, is called and the search
                // ends.
                MethodInfo m = b.GetType().GetMethod(method, Type.EmptyTypes);
                if (m != null)
                {
                    m.Invoke(b, null);
                    return;
                }
            }
        }
        Console.WriteLine("no button for " + method);
    }

    public void Show()
    {
        Console.WriteLine("--- screen, timeScale " + Time.timeScale);
        foreach (GameObject go in Engine.objects)
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            Text text = go.GetComponent<Text>();
            if (text != null)
            {
                // Line breaks become " | " so each label prints on one line.
                Console.WriteLine(go.name + ": " + text.text?.Replace("\n", " | "));
            }
            Enemy enemy = go.GetComponent<Enemy>();
            if (enemy != null)
            {
                int icons = Array.FindAll(enemy.img_shapes, i => i.gameObject.activeSelf).Length;
                Console.WriteLine("enemy " + enemy.moveType + " at " + go.transform.position + " hp [" + string.Join(",", enemy.hp) + "] icons " + icons);
            }
            if (go.GetComponent<Bullet>() != null || go.GetComponent<EnemyBullet>() != null)
            {
                Console.WriteLine(go.name + " at " + go.transform.position);
            }
        }
        // Only the game scene has the hp bar, and that scene also builds img_sp and
        // launchPlatform, so this one check covers all three lookups.
        if (Engine.Find("img_hp") == null)
        {
            return;
        }
        Console.WriteLine("hp bar " + Engine.Find("img_hp").GetComponent<Image>().fillAmount.ToString("0.00")
            + ", resource bar " + Engine.Find("img_sp").GetComponent<Image>().fillAmount.ToString("0.00")
            + ", pad " + Engine.Find("launchPlatform").GetComponent<Image>().color);
    }
}
