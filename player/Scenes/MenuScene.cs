// Scene "Menu" and the main menu's prefabs: the Play / Donate / ComingSoon screens, TuTu's and the
// cat's entrance animations, the Settings page with its reset and sound subpages, [NewItemMsg].
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Menu scene and registers the main menu's prefab builders. Load stocks MenuManager and
/// Menu_TuTuDialogue on one root, names the arrows for the click command, fills TuTu's dialogue
/// lists and gathers the balloon parts under tutu.root. Each prefab builder makes its own inactive
/// root, fills it, sets the names and visibility the scene file gives, and activates it with
/// Build.Done. The Settings builder nests the reset and sound subpages.
/// </summary>
static class MenuScene
{
    public static void Load()
    {
        Build.SceneBasics("Menu", 1, 8);
        GameObject root = Build.Root("Menu", typeof(MenuManager), typeof(Menu_TuTuDialogue));
        // arrow = 2 gives exactly the two arrows renamed below; btnMainSprites = 3 sets that
        // array's length.
        Build.Fill(root, new Dictionary<string, int> { ["btnMainSprites"] = 3, ["arrow"] = 2 });
        var menu = root.GetComponent<MenuManager>();
        menu.arrow[0].name = "arrow left";
        menu.arrow[1].name = "arrow right";

        var tutu = root.GetComponent<Menu_TuTuDialogue>();
        tutu.beforeDraw = new List<string> { "這麼晚還不睡，是在等病病神托夢嗎？" };
        tutu.morning = new List<string> { "早安！今天也要有病喔！" };
        tutu.noon = new List<string> { "午餐吃什麼？樹皮嗎？" };
        tutu.evening = new List<string> { "傍晚了，信徒們都要回家吃飯了。" };
        tutu.normal = new List<string> { "摸我做什麼？快去傳教！", "病病神今天心情很好。" };
        tutu.eventDialogue = new List<string> { "聽說商店有新的聖品！", "第一章全破了！去商店看看吧！", "第二章也開始了！商店有新貨！", "全部傳教完成！商店有慶祝活動！" };
        // The holders of these five parts move under tutu.root. The content holder then goes under
        // cgBalloon's object, nesting content inside the balloon group.
        foreach (Component part in new Component[] { tutu.clickBoard.transform, tutu.cgBalloon, tutu.eventTip, tutu.btnClose, tutu.btnLaunch })
        {
            Build.Holder(part).transform.SetParent(tutu.root.transform);
        }
        Build.Under(tutu.cgBalloon, tutu.content);
        // 活動提示與按鈕只在活動時開啟
        foreach (Component part in new Component[] { tutu.eventTip, tutu.btnClose, tutu.btnLaunch }) part.gameObject.SetActive(false);
        Build.Done(root);
    }

    public static void AddPrefabs()
    {
        Engine.AddPrefab("MainMenu/Screen/Screen_Play", ScreenPlayPrefab);
        // Entrance prefabs carry no script: just an Animator with a bare clip, 2 s for TuTu and
        // 1.5 s for the cat, and no events.
        Engine.AddPrefab("MainMenu/EnterAnimations/TuTu_Enter", () => EnterAnimation("TuTu_Enter", 2f));
        Engine.AddPrefab("MainMenu/EnterAnimations/Cat_Enter", () => EnterAnimation("Cat_Enter", 1.5f));
        Engine.AddPrefab("MainMenu/Screen/Screen_Donate", ScreenDonatePrefab);
        Engine.AddPrefab("MainMenu/Screen/Screen_ComingSoon", ScreenComingSoonPrefab);
        Engine.AddPrefab(GameConst.resoSettings, SettingsPrefab);
        Engine.AddPrefab("[NewItemMsg]", () =>
        {
            GameObject root = Build.Root("[NewItemMsg]", typeof(NewItemMsg));
            Build.Fill(root);
            return Build.Done(root);
        });
    }

    static GameObject ScreenPlayPrefab()
    {
        GameObject root = Build.Root("Screen_Play", typeof(ScreenPlay));
        Build.Fill(root, new Dictionary<string, int> { ["catEars"] = 2 });
        var play = root.GetComponent<ScreenPlay>();
        play.tutuLoop.SetActive(false);
        play.catLoop.SetActive(false);
        // 病病神的待機動畫在中途切換圖層順序
        var order = play.sickgod.gameObject.AddComponent<SwitchOrderInLayer>();
        // The SpriteRenderer goes on sickgod's own object, next to SwitchOrderInLayer. The
        // ChangeOrder event at 0.5 s of the 1 s clip carries 2 as both its float and its int
        // argument.
        order.sr = play.sickgod.gameObject.AddComponent<SpriteRenderer>();
        Build.Animate(play.sickgod.gameObject, 1f, false, Build.Event(0.5f, "ChangeOrder", 2));
        return Build.Done(root);
    }

    static GameObject EnterAnimation(string name, float length)
    {
        GameObject root = Build.Root(name);
        Build.Animate(root, length, false);
        return Build.Done(root);
    }

    static GameObject ScreenDonatePrefab()
    {
        GameObject root = Build.Root("Screen_Donate", typeof(ScreenDonate));
        // cloudsEnter = 1 gives that array or list a single placeholder instead of four.
        Build.Fill(root, new Dictionary<string, int> { ["cloudsEnter"] = 1 });
        root.GetComponent<ScreenDonate>().stele.framesCount = 100;
        return Build.Done(root);
    }

    static GameObject ScreenComingSoonPrefab()
    {
        GameObject root = Build.Root("Screen_ComingSoon", typeof(ScreenComingSoon));
        Build.Fill(root);
        var screen = root.GetComponent<ScreenComingSoon>();
        screen.btnBack.name = "btnBack";
        // Each mask's [field] holder is renamed to the button name and given an Image, so the
        // click command targets the holder, not the mask placeholder inside it.
        foreach (var (mask, button) in new[] { (screen.page1.btnEnterMask, "btnEnter"), (screen.page2.btnShopstoreMask, "btnShopStore") })
        {
            GameObject holder = Build.Holder(mask);
            holder.name = button;
            holder.AddComponent<Image>();
        }
        screen.page1.cg.gameObject.SetActive(false);
        screen.page2.cg.gameObject.SetActive(false);
        screen.page2.newtext.gameObject.SetActive(false);
        var (page1, page2) = (screen.page1, screen.page2);
        // Moving btnEnterMask and btnShopstoreMask carries the renamed button holders into their
        // pages, which start hidden with their cg.
        Build.Under(page1.cg, page1.text1Mask, page1.text2, page1.arc, page1.tutu1, page1.btnEnterMask);
        Build.Under(page2.cg, page2.group, page2.newtext, page2.text4, page2.text5, page2.btnShopstoreMask);
        return Build.Done(root);
    }

    static GameObject SettingsPrefab()
    {
        GameObject root = Build.Root("Settings", typeof(Settings));
        var settings = root.GetComponent<Settings>();
        // These are set before Fill, so the array is non-empty and its elements are non-null. Fill
        // therefore keeps both subpages and adds no placeholders for this field.
        settings.subpages = new[] { GameObject.Prefab("Sett_Reset", ResetPage), GameObject.Prefab("Sett_Sound", SoundPage) };
        // btnDonate gets one placeholder per GameConst.urlDonate entry, named SuperDonate1,
        // SuperDonate2 and onward below.
        Build.Fill(root, new Dictionary<string, int> { ["btnBasic"] = 5, ["btnDonate"] = GameConst.urlDonate.Length });
        string[] names = { "btnReset", "btnSound", "btnStore", "btnFB", "btnLine" };
        for (int i = 0; i < names.Length; i++) settings.btnBasic[i].name = names[i];
        for (int i = 0; i < settings.btnDonate.Length; i++) settings.btnDonate[i].name = "SuperDonate" + (i + 1);
        settings.btnStaff.name = "staff link";
        settings.btnBack.name = "btnBack";
        return Build.Done(root);
    }

    static GameObject ResetPage()
    {
        GameObject root = Build.Root("Sett_Reset", typeof(Sett_Reset));
        // Two buttons, renamed below to the yes and no names the click command uses.
        Build.Fill(root, new Dictionary<string, int> { ["button"] = 2 });
        var page = root.GetComponent<Sett_Reset>();
        page.button[0].name = "btnResetYes";
        page.button[1].name = "btnResetNo";
        return Build.Done(root);
    }

    static GameObject SoundPage()
    {
        GameObject root = Build.Root("Sett_Sound", typeof(Sett_Sound));
        Build.Fill(root);
        root.GetComponent<Sett_Sound>().button.name = "btnSoundBack";
        return Build.Done(root);
    }
}
