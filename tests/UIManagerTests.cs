/*
 * Tests for UIManager that show and close windows and check three things: the log of lifecycle
 * callbacks that RecordingWindow collects, the sorting orders on each window's Canvas, and the
 * CanvasScaler setting. Each test starts from a reset Host, with the UI prefab instantiated, the
 * manager loaded and the shared log cleared, so the expected sequences hold only calls made inside
 * that test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using fenvovia;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A window that records what the window manager does to it.</summary>
public class RecordingWindow : BaseUIWindow
{
    /// <summary>
    /// Static, so every window appends to one list in call order; it outlives each test, which is
    /// why the constructor clears it.
    /// </summary>
    public static readonly List<string> log = new List<string>();
    public override void OnShow() { base.OnShow(); log.Add(windowType + " show"); }
    public override void OnClose() { base.OnClose(); log.Add(windowType + " close"); }
    public override void OnCover() { base.OnCover(); log.Add(windowType + " cover"); }
    public override void OnRecover() { base.OnRecover(); log.Add(windowType + " recover"); }
}

/// <summary>
/// Tests in one xUnit collection never run in parallel, which matters because they change static
/// state: this log, the Screen size and ConstDefine.MAX_UIDEPTH.
/// </summary>
[Collection("player")]
public class UIManagerTests : IDisposable
{
    readonly UIManager ui;

    public UIManagerTests()
    {
        // Points resource loading at the Data folder beside the test binaries before the prefab is
        // loaded below; Dispose clears it again.
        Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(AppContext.BaseDirectory, "Data"));
        Host.Reset();
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/UI"));
        ui = UIManager.Instance;
        ui.Load();
        // Cleared last, so that any callbacks raised during setup stay out of the expected
        // sequences.
        RecordingWindow.log.Clear();
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", null);
        Host.Reset();
    }

    /// <summary>
    /// A window's draw depth is read from its Canvas sorting order.
    /// </summary>
    int Depth(UIWindowType type) => ui.GetUIWindow(type).GetComponent<Canvas>().sortingOrder;

    [Fact]
    public void PopUpsCoverTheWindowsBelowAndClosingRecoversTheTopOne()
    {
        ui.ShowWindow(UIWindowType.Home_Page);
        ui.ShowWindow(UIWindowType.Vip_Page);
        ui.ShowWindow(UIWindowType.Sign_Page);
        ui.ShowWindow(UIWindowType.LevelStyle_Page);
        ui.CloseWindow(UIWindowType.Sign_Page);
        ui.CloseWindow(UIWindowType.Vip_Page);

        // A show covers the current top window, then recovers and shows the new one.
        // LevelStyle_Page is different: it closes Home_Page and gets no recover. A close covers
        // the closing window and recovers the next one down, ending at LevelStyle_Page.
        Assert.Equal(new[]
        {
            "Home_Page recover", "Home_Page show",
            "Home_Page cover", "Vip_Page recover", "Vip_Page show",
            "Vip_Page cover", "Sign_Page recover", "Sign_Page show",
            "Home_Page close", "LevelStyle_Page show",
            "Sign_Page close", "Sign_Page cover", "Vip_Page recover",
            "Vip_Page close", "Vip_Page cover", "LevelStyle_Page recover",
        }, RecordingWindow.log);
        Assert.False(ui.GetWindowIsOpen(UIWindowType.Home_Page));
        Assert.True(ui.GetWindowIsOpen(UIWindowType.LevelStyle_Page));
    }

    [Fact]
    public void RaisingANormalWindowLeavesNoTraceAmongThePopUpsOnceItCloses()
    {
        ui.ShowWindow(UIWindowType.Home_Page);
        ui.TopWindow(UIWindowType.Home_Page);
        ui.CloseWindow(UIWindowType.Home_Page);
        ui.ShowWindow(UIWindowType.Vip_Page);
        // Only the final close is checked: Home_Page, raised by TopWindow and then closed, must
        // not be recovered.
        RecordingWindow.log.Clear();
        ui.CloseWindow(UIWindowType.Vip_Page);

        Assert.Equal(new[] { "Vip_Page close", "Vip_Page cover" }, RecordingWindow.log);
    }

    [Fact]
    public void OnAScreenWiderThanTheReferenceTheCanvasMatchesItsHeight()
    {
        // Its ratio of 0.75 is wider than the 0.5625 of the 720x1280 size that is restored
        // afterwards.
        Screen.width = 1536;
        Screen.height = 2048;
        try
        {
            Host.Step();
            Assert.Equal(1, UnityEngine.Object.FindObjectOfType<CanvasScaler>().matchWidthOrHeight);
        }
        finally
        {
            Screen.width = 720;
            Screen.height = 1280;
        }
    }

    [Fact]
    public void EachPopUpIsDrawnAboveTheOnesBeforeIt()
    {
        ui.ShowWindow(UIWindowType.CashPanel_Page);
        ui.ShowWindow(UIWindowType.Home_Page);
        ui.ShowWindow(UIWindowType.Vip_Page);
        ui.ShowWindow(UIWindowType.Sign_Page);
        // Home_Page and CashPanel_Page get 10 and 20 whatever order they are shown in; the pop-ups
        // take 40 and 50 in the order shown.
        Assert.Equal(new[] { 10, 20, 40, 50 }, new[] { Depth(UIWindowType.Home_Page), Depth(UIWindowType.CashPanel_Page), Depth(UIWindowType.Vip_Page), Depth(UIWindowType.Sign_Page) });

        ui.ShowWindow(UIWindowType.Vip_Page);
        Assert.True(Depth(UIWindowType.Vip_Page) > Depth(UIWindowType.Sign_Page));

        ui.CloseAllPopUpWindow();
        // Once no pop-ups are open, the next one starts again at 40.
        ui.ShowWindow(UIWindowType.Sign_Page);
        Assert.Equal(40, Depth(UIWindowType.Sign_Page));
    }

    [Fact]
    public void CompactingTheDepthsKeepsThePopUpsInOrder()
    {
        int max = ConstDefine.MAX_UIDEPTH;
        // The lowered limit makes compaction happen within a short loop, and finally restores it
        // for later tests.
        ConstDefine.MAX_UIDEPTH = 100;
        try
        {
            var popUps = new[] { UIWindowType.Vip_Page, UIWindowType.Sign_Page, UIWindowType.LastPlay_Page };
            // 97 shows bring the depth counter to the limit, so the 98th compacts the others.
            for (int i = 0; i < 98; i++) ui.ShowWindow(popUps[i % 3]);
            // The last three shows were LastPlay_Page (i=95), Vip_Page (96) and Sign_Page (97),
            // and compaction must keep that order.
            Assert.True(Depth(popUps[2]) < Depth(popUps[0]));
            Assert.True(Depth(popUps[0]) < Depth(popUps[1]));
        }
        finally
        {
            ConstDefine.MAX_UIDEPTH = max;
        }
    }
}
