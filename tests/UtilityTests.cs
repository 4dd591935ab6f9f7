/*
 * Each test builds its fixtures with the engine types directly and checks one utility by its
 * result: the transform found, the items left after shuffling, the text loaded, or the handler
 * calls recorded on the state machine's owner.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs of the utility scripts: deep child lookup, shuffle, config loading, the enum state machine.
public class UtilityTests
{
    public UtilityTests()
    {
        // xUnit creates a new instance for every test, so this reset runs before each one.
        EngineHost.Reset();
    }

    [Fact]
    public void FindDeepChildFindsAGrandchildAndNullWhenMissing()
    {
        var root = new GameObject("Root");
        var child = new GameObject("Child");
        var grandchild = new GameObject("Target");
        child.transform.SetParent(root.transform);
        grandchild.transform.SetParent(child.transform);

        // Target sits two levels below Root, so a search of direct children alone would miss it;
        // Assert.Same needs the very instance.
        Assert.Same(grandchild.transform, root.transform.FindDeepChild("Target"));
        Assert.Null(root.transform.FindDeepChild("Nowhere"));
    }

    [Fact]
    public void ShuffleKeepsEveryItem()
    {
        var list = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8 };
        var moved = false;
        // Up to twenty shuffles, stopping at the first changed order, so a shuffle that happens to
        // keep the order does not fail the test.
        for (int i = 0; i < 20 && !moved; i++)
        {
            list.Shuffle();
            moved = !list.SequenceEqual(new[] { 1, 2, 3, 4, 5, 6, 7, 8 });
        }

        Assert.True(moved);
        // Sorted back, the list must again be 1 to 8: nothing lost or repeated.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, list.OrderBy(x => x));
    }

    [Fact]
    public void LoadConfigReadsByPathWithOrWithoutXmlAndNullWhenMissing()
    {
        var asset = new TextAsset("<config/>");
        // Registered without the .xml ending, yet both lookups below find it.
        Resources.Register("Configs/Offers", asset);

        Assert.Equal("<config/>", Utils.LoadConfig("Configs/Offers.xml"));
        Assert.Equal("<config/>", Utils.LoadConfig("Configs/Offers"));
        Assert.Null(Utils.LoadConfig("Configs/Missing.xml"));
    }

    enum Phase { Idle, Running }

    class Owner
    {
        public readonly List<string> Calls = new List<string>();
        void Begin_Idle() { Calls.Add("Begin_Idle"); }
        void End_Idle() { Calls.Add("End_Idle"); }
        void Begin_Running() { Calls.Add("Begin_Running"); }
        void Update_Running() { Calls.Add("Update_Running"); }
    }

    [Fact]
    public void StateMachineRunsBeginUpdateEndInOrder()
    {
        var owner = new Owner();
        var machine = new StateMachine<Phase>(owner);

        machine.SetState(Phase.Idle);
        machine.SetState(Phase.Idle);
        // Setting Idle again added no call; the switch gives End_Idle then Begin_Running, and true
        // adds one Update_Running at once, the first of the two expected.
        machine.SetState(Phase.Running, true);
        machine.Update();

        Assert.Equal(new[] { "Begin_Idle", "End_Idle", "Begin_Running", "Update_Running", "Update_Running" }, owner.Calls);
        Assert.Equal(Phase.Idle, machine.oldState);
    }
}
