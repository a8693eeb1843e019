using System;
using System.IO;
using fenvovia;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The wheel, the gift and the prompts after a level, in the game's own objects (the singletons'
/// prefab and its window manager, with the server stand-in): the windows are opened as the play
/// window and the level's end open them.
/// </summary>
[Collection("player")]
public class LuckWindowTests : IDisposable
{
    readonly ServerProcess server = new ServerProcess();
    readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Collects everything the Host prints, including the "* ad:" and "* store:" lines the tests
    /// search for.
    /// </summary>
    readonly StringWriter reports = new StringWriter();

    public LuckWindowTests()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        Host.Reset();
        Host.Out = reports;
    }

    public void Dispose()
    {
        Host.Reset();
        Host.Out = Console.Out;
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        server.Dispose();
        // Checked first, since the directory only exists once the game has saved something.
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }

    static void Start()
    {
        // The singletons' prefab must be in the scene before any manager's Instance is used below.
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Game_Singleton"));
        AudioManager.Instance.LoadAudio();
        UIManager.Instance.Load();
        UIManager.Instance.ShowWindow(UIWindowType.CashPanel_Page);
        Host.Wait(1);
    }

    /// <summary>
    /// The play window shows: it asks the wheel's and the gift's managers whether their buttons
    /// show, and they show after the server's delay (here 1 s).
    /// </summary>
    void ShowPlayWindowUntilItsButtonShows(Func<bool> buttonShown)
    {
        // Sent before Start so the rates are in place when the game's objects come up.
        server.Admin("/admin/config", "{\"Dial_Rate_Down\":1,\"Dial_Rate_Up\":2,\"Gift_Rate_Down\":1,\"Gift_Rate_Up\":2}");
        Start();
        // Start has already waited 1 s, so the button must still be hidden here and shown by 2.5
        // s.
        Assert.False(buttonShown());
        Host.Wait(1.5f);
        Assert.True(buttonShown());
    }

    [Fact]
    public void TheWheelStopsOnTheDrawnSlotAndGivesItsReward()
    {
        ShowPlayWindowUntilItsButtonShows(() => DiscspinningManager.Instance.GetDiscspinningButtonIsShow());
        UIManager.Instance.ShowWindow(UIWindowType.Discspinning_Page);
        Host.Execute("click Spin_Button");
        Host.Wait(6);

        Transform wheel = Host.Target("Discspinning_Page/Panel/Wheel").transform;
        // Six slots sit 60 degrees apart: z = 179 gives 2.98, rounded to 3, slot 3; z = 350 gives
        // 5.83, rounded to 6, and the modulo turns it into slot 0.
        int slot = Mathf.RoundToInt(wheel.localRotation.eulerAngles.z / 60) % 6;
        string text = wheel.Find(slot + "/Text").GetComponent<UnityEngine.UI.Text>().text;
        string reward = Host.Screen("Reward_Page");
        Assert.Contains("Text \"" + text + "\"", reward);
        Host.Execute("click Confirm_Button");
        // The slot text starts with one sign character, so "x20" yields 20.
        int amount = int.Parse(text.Substring(1));
        // Whole balances are compared, so the spin's reward must be the player's only gold or
        // items.
        Assert.Equal(amount, reward.Contains("Gold <Gold>") ? GoldManager.Instance.GetGold() : ItemManager.Instance.GetItemCount());
        Assert.False(UIManager.Instance.GetWindowIsOpen(UIWindowType.Discspinning_Page));
        Assert.Contains("\"count\":1", PlayerPrefs.GetString(DiscspinningManager.DISCSPINNING_MODEL));
        Assert.Contains("* ad: video played (spin)", reports.ToString());
    }

    [Fact]
    public void TheGiftGivesAHintForAVideo()
    {
        ShowPlayWindowUntilItsButtonShows(() => GiftManager.Instance.GetGiftButtonIsShow());
        UIManager.Instance.ShowWindow(UIWindowType.Gift_Page);
        Host.Execute("click Watch_Button");
        Host.Wait(0.5f);

        Assert.Contains("Item <Hit>\n      Text \"x1\"", Host.Screen("Reward_Page"));
        Assert.False(UIManager.Instance.GetWindowIsOpen(UIWindowType.Gift_Page));
        Assert.Equal(1, ItemManager.Instance.GetItemCount());
        // The gift is counted for the day and its button waits for its next turn.
        Assert.Contains("\"count\":1", PlayerPrefs.GetString(GiftManager.GIFT_MODEL));
        Assert.False(GiftManager.Instance.GetGiftButtonIsShow());
    }

    [Fact]
    public void TheSeventhLevelOfTheDayAsksForARatingThatPays100GoldOnReturnAndTheEighthShowsAnAd()
    {
        // Six levels finished today.
        Singleton<CommonDataManager>.Instance.AdsModels = "{\"day\":" + TimeHelper.GetDays() + ",\"count\":0,\"gameTime\":6,\"rateApp_time\":0}";
        Start();
        FinishLevelAndConfirmItsReward();
        Assert.Contains("Rate_Button [button]", Host.Screen("RateAppWindow"));
        Assert.DoesNotContain("interstitial", reports.ToString());

        Host.Execute("click Rate_Button");
        // Pause and resume stand for leaving for the store page and coming back, which is when the
        // 100 gold is offered.
        Host.Execute("pause");
        Host.Execute("resume");
        Assert.Contains("* store: the rating page is opened", reports.ToString());
        Assert.Contains("Gold <Gold>\n      Text \"x100\"", Host.Screen("Reward_Page"));
        Host.Execute("click Confirm_Button");
        Host.Wait(1);
        // 120 is the first level's 20 gold plus the rating's 100.
        Assert.Contains("Text \"120\"", Host.Screen("CashPanel_Page"));

        FinishLevelAndConfirmItsReward();
        Assert.Contains("* ad: interstitial played (SettlementWindow)", reports.ToString());
        Assert.False(UIManager.Instance.GetWindowIsOpen(UIWindowType.RateAppWindow));
    }

    /// <summary>The end of a level, then a 20 gold reward confirmed.</summary>
    static void FinishLevelAndConfirmItsReward()
    {
        Messenger<int>.Broadcast(MessageDefines.OnFinishLevel, 0);
        // The reward window is shown by hand with a 20 gold reward.
        UIManager.Instance.ShowWindow(UIWindowType.Reward_Page).HandleShow("gold_20");
        Host.Execute("click Confirm_Button");
        Host.Wait(0.5f);
    }
}
