// Scene "Explosion" and its prefabs: the text effects (part 1), the glass wall (part 2), the
// dialogue (part 3), the lightning transformation, and TuTu's or the cat's window clip.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Explosion scene and registers five prefab builders. Load makes two roots: the
/// ExplosionManager root, and the Explosion_Part1 root with its texts, backgrounds and TuTu's
/// entrance animation. AddPrefabs files each builder under a resource path. Part2, Part3 and
/// Lightning stock their script's fields, hide the pieces that appear later and attach Animators
/// whose clip events call methods by name at set times.
/// </summary>
static class ExplosionScene
{
    public static void Load()
    {
        Build.SceneBasics("Explosion", 2, 12);
        GameObject root = Build.Root("Explosion", typeof(ExplosionManager));
        Build.Fill(root, new Dictionary<string, int> { ["bg"] = 2 });
        var manager = root.GetComponent<ExplosionManager>();
        manager.bg[1].gameObject.SetActive(false);
        manager.believerMask.gameObject.SetActive(false);
        Build.Done(root);

        // 第一段是場景裡的子場景物件，完成後由 ExplosionManager 刪除
        GameObject sub = Build.Root("Explosion_Part1", typeof(ExplosionPart1));
        // types swaps the placeholder's graphic, so each texts element gets a Text rather than an
        // Image. sizes gives ten texts, two bg and two bigText.
        Build.Fill(sub, new Dictionary<string, int> { ["texts"] = 10, ["bg"] = 2, ["bigText"] = 2 }, new Dictionary<string, System.Type> { ["texts"] = typeof(Text) });
        var part1 = sub.GetComponent<ExplosionPart1>();
        // texts[0]'s holder is the shared [texts] holder, so this hides all ten texts at once.
        Build.Holder(part1.texts[0]).SetActive(false);
        part1.redline.gameObject.SetActive(false);
        part1.bg[0].gameObject.SetActive(false);
        // The [bigText] holder stays active while each bigText image inside it is hidden one by
        // one.
        Build.Holder(part1.bigText[0]).SetActive(true);
        foreach (Image text in part1.bigText) text.gameObject.SetActive(false);
        part1.focusLine.gameObject.SetActive(false);
        // 兔兔入場動畫：背景特效與進退場音效
        part1.TuTu.SetActive(false);
        // fx is made directly under TuTu, with no [fx] holder. Because a GameObject type adds no
        // further component, it holds only Placeholder's Image, CanvasGroup, Canvas and Shadow.
        part1.TuTu.AddComponent<TuTuExlosionEnter>().fx = Build.Placeholder("fx", typeof(GameObject), part1.TuTu.transform);
        part1.TuTu.GetComponent<TuTuExlosionEnter>().fx.SetActive(false);
        Build.Animate(part1.TuTu, 2f, false, Build.Event(0f, "PlayEnterSE"), Build.Event(0.3f, "ShowFX"), Build.Event(1.5f, "PlayHideSE"));
        Build.Done(sub);
    }

    public static void AddPrefabs()
    {
        Engine.AddPrefab("Explosion/Window_TUTU", () => Build.Root("Window_TUTU"));
        Engine.AddPrefab("Explosion/Window_Cat", () => Build.Root("Window_Cat"));
        Engine.AddPrefab("Explosion/Explosion_Part2", Part2);
        Engine.AddPrefab("Explosion/Explosion_Part3", Part3);
        Engine.AddPrefab("Explosion/Lightning", Lightning);
    }

    // 玻璃牆：60 秒內點擊 100 次
    static GameObject Part2()
    {
        GameObject root = Build.Root("Explosion_Part2", typeof(ExplosionPart2));
        Build.Fill(root, new Dictionary<string, int> { ["bg"] = 3, ["bigTexts"] = 6, ["sprGlass"] = 5, ["circleList1"] = 6, ["imgTimer"] = 3, ["auClips"] = 7 });
        var part2 = root.GetComponent<ExplosionPart2>();
        // Renamed so the click command can find the board as glassWall; it starts hidden.
        part2.clickBoard.name = "glassWall";
        part2.clickBoard.gameObject.SetActive(false);
        foreach (Component part in new Component[] { part2.glass, part2.circle, part2.shards, part2.focusLine, part2.finger }) part.gameObject.SetActive(false);
        foreach (Image text in part2.bigTexts) text.gameObject.SetActive(false);
        foreach (CircleEvent circle in part2.circleList1)
        {
            circle.gameObject.SetActive(false);
            Build.Animate(circle.gameObject, 0.3f, false, Build.Event(0.3f, "Recycle"));
        }
        return Build.Done(root);
    }

    static GameObject Part3()
    {
        GameObject root = Build.Root("Explosion_Part3", typeof(ExplosionPart3));
        Build.Fill(root, new Dictionary<string, int> { ["cat"] = 3 });
        var part3 = root.GetComponent<ExplosionPart3>();
        part3.uiDialogue.gameObject.SetActive(false);
        part3.believer.gameObject.SetActive(false);
        part3.focusLine.gameObject.SetActive(false);
        // cat[0]'s holder is the shared [cat] holder, so all three cats start hidden.
        Build.Holder(part3.cat[0]).SetActive(false);
        // 兔兔的身體動畫：集中線特效後自行關閉
        part3.tutu.SetActive(false);
        // Body Part is made directly under tutu with no holder. Its 1.5 s clip fires FocusLineFX
        // at 0.5 s and Deactive at the clip's very end.
        GameObject body = Build.Placeholder("Body Part", typeof(GameObject), part3.tutu.transform);
        body.AddComponent<AutoDeactive>();
        Build.Animate(body, 1.5f, false, Build.Event(0.5f, "FocusLineFX"), Build.Event(1.5f, "Deactive"));
        return Build.Done(root);
    }

    // 閃電變身：動畫事件依序觸發閃光、白幕與徽標
    static GameObject Lightning()
    {
        GameObject root = Build.Root("Lightning", typeof(LightningFX));
        Build.Fill(root);
        root.GetComponent<LightningFX>().fullPanel.gameObject.SetActive(false);
        // FlashFX gets 0.3 as its float argument and (int)0.3 = 0 as its int argument.
        Build.Animate(root, 2f, false, Build.Event(0.1f, "FlashFX", 0.3f), Build.Event(0.8f, "ShowWhiteScreen"), Build.Event(1.2f, "ShowLogo"));
        return root;
    }
}
