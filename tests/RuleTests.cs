/*
 * Tests two rules alone: a task trigger built by a custom Host.Builder and loaded as scene 0, and
 * the attack range check on a bare customer. The assembly attribute turns off parallel test runs,
 * because all tests drive the static Host.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
    [Fact]
    public void TaskTriggerCountsArrivalsOfItsTagAndFinishesOnTheOneAfterAmount()
    {
        TaskTrigger trigger = null;
        GameObject[] items = null;
        Host.Builder = _ =>
        {
            var zone = new GameObject("Zone");
            zone.AddComponent<SphereCollider>().isTrigger = true;
            trigger = zone.AddComponent<TaskTrigger>();
            trigger.tagTrigger = "Box";
            trigger.moreThanOne = true;
            trigger.amount = 2;
            trigger.ui = new GameObject("Hint");
            // Each item starts at x 10, away from the zone, and enters only when moved to the
            // origin.
            items = new[] { "Box", "Box", "Crate", "Box" }.Select(tag => new GameObject(tag) { tag = tag }).ToArray();
            foreach (GameObject item in items)
            {
                item.AddComponent<SphereCollider>();
                item.transform.position = new Vector3(10, 0, 0);
            }
        };
        Host.Load(0);
        int finished = 0;
        trigger.OnFinishedTask += () => finished++;

        foreach (GameObject item in items.Take(3))
        {
            item.transform.position = default;
            Host.Run(0.02f);
        }
        Assert.Equal(0, finished);
        // Counted boxes get the tag solved so they do not count again, and Crate keeps its tag;
        // with amount 2, two boxes do not finish the task, only the third does.
        Assert.Equal(new[] { "solved", "solved", "Crate" }, items.Take(3).Select(i => i.tag));
        Assert.True(trigger.ui.activeSelf);

        items[3].transform.position = default;
        Host.Run(0.02f);
        Assert.Equal(1, finished);
        Assert.False(trigger.ui.activeSelf);
        Assert.False(trigger.gameObject.activeSelf);
    }

    [Fact]
    public void AttackPlayerIsInRangeOnlyStrictlyInsideTheAttackDistance()
    {
        AttackPlayer attack = new GameObject("Customer").AddComponent<AttackPlayer>();
        // 1.4 is in range and 1.5 is not, so a distance equal to the limit counts as out.
        Assert.True(attack.IsInRange(new Vector3(1.4f, 0, 0)));
        Assert.False(attack.IsInRange(new Vector3(1.5f, 0, 0)));
    }
}
