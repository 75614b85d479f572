// Scene "Donate": the sponsor lists (saved lists override these defaults), the super-donate link,
// the shop link and the way back to the menu.
using System.Collections.Generic;
using UnityEngine;

static class DonateScene
{
    public static void Load()
    {
        Build.SceneBasics("Donate", 1, 3);
        GameObject root = Build.Root("Donate", typeof(DonateManager), typeof(DonateScroller));
        var donate = root.GetComponent<DonateManager>();
        donate.strDonat1 = "海鯊級贊助者\n小明";
        donate.strDonat2 = "巨蜥級贊助者\n小華\n阿強";
        donate.strDonat3 = "草馬級贊助者\n路人甲\n路人乙\n路人丙";
        Build.Fill(root, new Dictionary<string, int> { ["sprDonatSuper"] = GameConst.urlDonate.Length, ["buttons"] = 2 });
        donate.buttons[0].name = "btnBack";
        donate.buttons[1].name = "btnShop";
        Build.Done(root);
    }
}
