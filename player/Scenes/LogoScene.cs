// Scene "Logo" (build index 0): the studio logo, version, warning and the sponsors' GAF clips.
using System.Collections.Generic;
using UnityEngine;

static class LogoScene
{
    public static void Load()
    {
        Build.SceneBasics("Logo", 0, 0);
        GameObject root = Build.Root("Logo", typeof(LogoManager));
        Build.Fill(root, new Dictionary<string, int> { ["clips"] = 2 });
        var logo = root.GetComponent<LogoManager>();
        foreach (var clip in logo.clips) clip.framesCount = 45;
        Build.Done(root);
    }
}
