// Enemies and containers: the test is the caller that the Game scene lacks.
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Enemies are placed relative to the player and camera, and time advances with Play.Host.Frames,
/// which takes seconds.
/// </summary>
public class EnemyContainerTests
{
    static EnemyController Start(bool coward = false)
    {
        Play.Start();
        var ec = Scenes.Find("EnemyController").GetComponent<EnemyController>();
        // The flags are set as an opposite pair on the first source entry, so the enemy is either
        // coward or aggressive, and before Init receives the player's transform.
        ec.source[0].is_coward = coward;
        ec.source[0].is_agressive = !coward;
        ec.Init(Play.Main.player.transform);
        return ec;
    }

    static Vector3 P => Play.Main.player.transform.position;
    /// <summary>
    /// The camera's forward is flattened to the ground plane and renormalized, so d is a horizontal
    /// distance even when the camera looks up or down.
    /// </summary>
    static Vector3 Ahead(float d) { var f = Play.Main.CameraFPS.transform.forward; f.y = 0; return P + f.normalized * d; }
    static float Dist(Enemy e) => Vector3.Distance(e.Position, P);

    /// <summary>
    /// Reads the Animator float parameter, which the Animator gives as 0 until something sets it.
    /// </summary>
    static float AttackType(Enemy e) => e.anim.GetFloat("AttackType");

    [Fact]
    public void PassiveEnemyWandersToRequestedPoints_CowardFleesThePlayer()
    {
        var ec = Start(coward: true);
        // The wanderer starts about 49.5 m from the player (35 m on x and on z), and its goal is 6
        // m further along x.
        Vector3 start = P + new Vector3(35f, 0f, 35f), point = start + new Vector3(6f, 0f, 0f);
        Enemy wanderer = ec.CreateEnemy(1, start);
        wanderer.TargetPointRequest = () => point;
        Enemy coward = ec.CreateEnemy(1, Ahead(5f));
        // The coward's requested point is where it already stands, so any distance it gains comes
        // from fleeing and not from wandering.
        coward.TargetPointRequest = () => coward.Position;
        Play.Host.Frames(1f);
        // The coward starts 5 m ahead, so passing this check means it moved more than 4 m away
        // from the player within one second.
        Assert.True(Dist(coward) > 9f, "coward at " + Dist(coward));
        Play.Host.Frames(20f);
        Assert.True(Vector3.Distance(wanderer.Position, point) < 0.5f, "wanderer at " + wanderer.Position);
    }

    [Fact]
    public void AggressiveEnemyChasesIntoRange_TriggersAttack_AndItsAnimationEventHurtsThePlayer()
    {
        Enemy e = Start().CreateEnemy(1, Ahead(8f));
        Play.Host.Frames(0.1f);
        // A trigger reads as a set bool until a transition consumes it, as in Unity.
        Assert.False(e.anim.GetBool("StartAttack"));
        Play.Host.Frames(2f);
        // The enemy starts 8 m ahead and must close to within attack_range within two seconds.
        Assert.True(Dist(e) < e.attack_range, "enemy at " + Dist(e));
        Assert.True(e.anim.GetBool("StartAttack"));
        float hp = Play.Main.hp.Value;
        // The animation-event handler is called directly, because the Animator keeps parameters
        // only and plays no clips that could fire it.
        e.GetComponentInChildren<NPCAnimations>().Attack();
        // A single hit lowers the player's hp by exactly attack_damage.
        Assert.Equal(hp - e.attack_damage, Play.Main.hp.Value);
    }

    [Fact]
    public void LethalDamageKillsOnce_AndOnlyTheDeadIsRemovedOutOfSight()
    {
        var ec = Start();
        Enemy dead = ec.CreateEnemy(1, Ahead(6f)), alive = ec.CreateEnemy(1, Ahead(7f));
        Play.Host.Frames(0.1f);
        dead.TakeDamage(20f);
        // 20 damage leaves 30, so this enemy type starts with 50 hp.
        Assert.Equal(30f, dead.current_hp);
        Assert.False(dead.Dead);
        dead.TakeDamage(30f);
        // The first 30 brings hp to zero. The second hit lands on an enemy that is already dead
        // and must not kill it again.
        dead.TakeDamage(30f);
        Assert.True(dead.Dead);
        string shown = Play.Do("wait 10");
        // Over ten seconds the output must report exactly one " killed", despite the extra hit.
        Assert.Single(Regex.Matches(shown, " killed"));
        // Unity's overloaded == reports a destroyed object as null, so this checks that the body
        // still exists while it is in view.
        Assert.True(dead != null, "removed while in sight");
        // After a half turn both enemies are behind the camera, where Camera.Sees fails the
        // forward dot test. Renderer.CheckVisibility then sends OnBecameInvisible to each of them.
        Play.Main.CameraFPS.transform.Rotate(0f, 180f, 0f);
        Play.Host.Frames(0.1f);
        Assert.True(dead == null, "dead one kept out of sight");
        // The living enemy also went out of sight, but it must stay.
        Assert.True(alive != null, "living one removed");
    }

    [Fact]
    public void AttackEndedBlendsAttackTypeOneVariantOverSwapTimeFrames()
    {
        Enemy e = Start().CreateEnemy(1, P + new Vector3(30f, 0f, 30f));
        // The test name counts swap_time in frames and waits swap_time * 0.02 s for them, so a
        // frame here lasts 0.02 s.
        Play.Host.Frames(0.02f);
        var na = e.GetComponentInChildren<NPCAnimations>();
        na.AttackEnded();
        Play.Host.Frames(0.1f);
        // Partway through the blend the value must be 0.6 to three decimals.
        Assert.Equal(0.6f, AttackType(e), 3);
        Play.Host.Frames(na.swap_time * 0.02f);
        Assert.Equal(1f, AttackType(e));
        na.AttackEnded();
        Play.Host.Frames(na.swap_time * 0.02f + 0.04f);
        // |AttackType - 1| ≈ 1 holds for either 0 or 2. The second blend only has to end one step
        // away from 1, in either direction.
        Assert.Equal(1f, Mathf.Abs(AttackType(e) - 1f), 3);
    }

    [Fact]
    public void ContainerDataKeepsWithinMaxSize_AndNeverBelowZero()
    {
        // The capacity of 2 counts distinct item ids, not units: the third id is refused while two
        // are held, but more of id 1 is accepted.
        var d = new ContainerData(2);
        int changes = 0;
        d.OnValueChanged += _ => changes++;
        Assert.True(d.Add(1));
        Assert.True(d.Add(2, 3));
        Assert.False(d.Add(3));
        Assert.True(d.Add(1, 4));
        Assert.Equal(5, d[1]);
        // Removing more than is held drops the key entirely instead of leaving a negative count.
        Assert.True(d.Remove(2, 9));
        Assert.False(d.container.ContainsKey(2));
        Assert.False(d.Remove(2));
        d[1] = 7;
        Assert.Equal(7, d[1]);
        Assert.True(d.Add(3));
        // The six changes are the four successful Add calls, the Remove(2, 9) and the indexer set.
        // The refused Add(3) and Remove(2) raise nothing.
        Assert.Equal(6, changes);
    }

    [Fact]
    public void PlayerContainerShowsEachItemInItsSlot_RedrawsOnChange_AndDropRemovesOne()
    {
        Play.Start();
        var pc = Scenes.Find("PlayerContainer").GetComponent<PlayerContainer>();
        var data = new ContainerData(4);
        // Init, then Open, then Attach: the slots are filled from whatever data is attached last.
        pc.Init();
        pc.Open();
        pc.Attach(data);
        int wood = Scenes.ItemId.Wood, stone = Scenes.ItemId.Stone;
        data.Add(wood, 2);
        data.Add(stone);
        data.Add(wood);
        var b = pc.buttons;
        // Each id takes one slot in order of first arrival, and repeated adds merge: wood 2 + 1
        // shows as 3 in slot 0.
        Assert.Equal(new[] { wood, stone, 0, 0 }, System.Array.ConvertAll(b, x => x.id));
        Assert.Same(SOCollection.GetInfo(wood).icon, b[0].icon.sprite);
        Assert.Same(SOCollection.GetInfo(stone).icon, b[1].icon.sprite);
        Assert.Equal("3", b[0].count_label.text);
        Assert.Equal("1", b[1].count_label.text);
        Play.Do("tap slot_1");
        Assert.Equal("Drop", pc.action_button1.GetComponentInChildren<UnityEngine.UI.Text>().text);
        // Dropping removes one unit (3 → 2), and the label updates without another Attach.
        Play.Do("tap action_button1");
        Assert.Equal(2, data[wood]);
        Assert.Equal("2", b[0].count_label.text);
        // Attached to a chest that already holds items: the window shows the chest.
        var chest = new ContainerData(4);
        chest.Add(Scenes.ItemId.Arrow, 5);
        chest.Add(Scenes.ItemId.RawFish, 2);
        pc.Attach(chest);
        // The same buttons array, captured before, now shows the chest's contents, so Attach
        // redraws the existing slots.
        Assert.Equal(new[] { Scenes.ItemId.Arrow, Scenes.ItemId.RawFish, 0, 0 }, System.Array.ConvertAll(b, x => x.id));
        Assert.Equal("5", b[0].count_label.text);
    }
}
