// The start: the host's part of launching the game. It adds the build's scenes (the loading scene
// with its main camera and loading canvas; the main scene, whose objects the game brings itself),
// loads the first one and plays the commands read from the file named on the command line, or
// from standard input. The commands are listed in stubs/StandIn/Host.cs. With the switch --entry
// the first scene is the test menu (Entry) instead of the loading scene.
using System;
using System.IO;
using fenvovia;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static void Main(string[] args)
    {
        bool entry = args.Length > 0 && args[0] == "--entry";
        if (entry) args = args[1..];
        SceneManager.AddToBuild("Entry", CreateEntryScene);
        SceneManager.AddToBuild("Loading", CreateLoadingScene);
        SceneManager.AddToBuild(ScenesDefine.MAIN, () => { });
        Host.Boot(entry ? "Entry" : "Loading");
        Host.Run(args.Length > 0 ? File.OpenText(args[0]) : Console.In);
    }

    static void CreateEntryScene()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("Entry", typeof(Entry));
    }

    static void CreateLoadingScene()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        GameObject canvas = Host.Create("Loading Canvas", null, 0, 0, 720, 1280, typeof(Canvas), typeof(CanvasScaler));
        canvas.SetActive(false);
        Host.Create("Background", canvas.transform, 0, 0, 720, 1280, typeof(Image));
        GameObject bar = Host.Create("ProcessSlider", canvas.transform, 0, -400, 400, 30, typeof(Image));
        GameObject fillArea = Host.Create("Fill Area", bar.transform, 0, 0, 400, 30);
        GameObject fill = Host.Create("Fill", fillArea.transform, -200, 0, 0, 30, typeof(Image));
        GameObject handle = Host.Create("Handle", bar.transform, -200, 0, 40, 40, typeof(Image));
        ProcessSlider slider = bar.AddComponent<ProcessSlider>();
        Host.Wire(slider, "fill", fill.GetComponent<Image>());
        Host.Wire(slider, "handle", handle.GetComponent<Image>());
        Host.Wire(slider, "fillArea", fillArea.transform);
        Host.Wire(canvas.AddComponent<LoadingProcessController>(), "slider", slider);
        canvas.SetActive(true);
    }
}
