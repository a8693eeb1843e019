/*
 * Checks the static Messenger message hub. Its plain, one-argument and two-argument forms keep
 * their handlers under shared names, yet each form broadcasts only to handlers of its own argument
 * types. The class joins the "player" collection, so its tests never run in parallel with the
 * others there.
 */
using System;
using System.Collections.Generic;
using Xunit;

[Collection("player")]
public class MessengerTests
{
    [Fact]
    public void BroadcastReachesOnlyListenersOfItsArgumentTypes()
    {
        var got = new List<string>();
        Action plain = () => got.Add("plain");
        Action<int> one = i => got.Add("one " + i);
        Action<int, bool> two = (i, b) => got.Add("two " + i + " " + b);
        Messenger.AddListener("M1", plain);
        Messenger<int>.AddListener("M1", one);
        Messenger<int, bool>.AddListener("M1", two);

        // Each broadcast reaches only the handler of its own signature, so the list follows the
        // broadcast order, not the order in which the handlers were added.
        Messenger<int>.Broadcast("M1", 3);
        Messenger<int, bool>.Broadcast("M1", 4, true);
        Messenger.Broadcast("M1");

        Assert.Equal(new[] { "one 3", "two 4 True", "plain" }, got);
        Assert.True(Messenger<int>.CheckListener("M1"));
        Assert.False(Messenger<string>.CheckListener("M1"));
    }

    [Fact]
    public void RemoveAllListenerClearsANameWhateverTheHandlersType()
    {
        int calls = 0;
        Messenger<int>.AddListener("M2", i => calls++);
        Messenger<int, int>.AddListener("M2", (i, j) => calls++);

        // This is called on the one-argument form, yet it also drops the two-argument handler, as
        // the checks below show.
        Messenger<int>.RemoveAllListener("M2");
        Messenger<int>.Broadcast("M2", 1);
        Messenger<int, int>.Broadcast("M2", 1, 2);

        Assert.Equal(0, calls);
        Assert.False(Messenger<int, int>.CheckListener("M2"));
    }

    [Fact]
    public void BroadcastWithoutListenersAndRemovingAMissingHandlerDoNothing()
    {
        Messenger.Broadcast("M3");
        Messenger.RemoveListener("M3", () => { });
        Messenger<bool>.RemoveListener("M3", b => { });
        Assert.False(Messenger.CheckListener("M3"));
    }

    [Fact]
    public void ListenersChangedDuringABroadcastDoNotBreakIt()
    {
        var got = new List<string>();
        Action late = () => got.Add("late");
        Action self = null;
        // On the first broadcast, self removes itself and adds late. The second handler still
        // runs, and late waits for the next broadcast.
        self = () => { got.Add("self"); Messenger.RemoveListener("M4", self); Messenger.AddListener("M4", late); };
        Messenger.AddListener("M4", self);
        Messenger.AddListener("M4", () => got.Add("second"));

        Messenger.Broadcast("M4");
        Messenger.Broadcast("M4");

        Assert.Equal(new[] { "self", "second", "second", "late" }, got);
    }
}
