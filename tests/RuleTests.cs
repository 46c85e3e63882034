/*
 * Checks the rules the play-through tests rest on by calling game components directly instead of
 * through commands: queue order, player and enemy damage and death, round completion, the
 * walkability grid and flow field, launch directions, experience thresholds, pools and event
 * channels. Most tests boot a single scene, sometimes advance it briefly, then set fields or call
 * methods and compare the results, often as tuples so one assertion covers several values. Each
 * also fails on any error the game logs, through Play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>The rules the jobs rest on, where a fault would not show in a job's own test.</summary>
public class RuleTests : Play
{
    [Fact]
    public void PriorityQueueGivesLeastPriorityFirst()
    {
        var queue = new PriorityQueue<string, float>();
        foreach (float priority in new[] { 4f, 1f, 5f, 3f, 2f, 1f, 0.5f })
            queue.Enqueue("at " + priority, priority);
        var order = new List<string>();
        while (queue.Count > 0) order.Add(queue.Dequeue());
        // The two entries at priority 1 both come out, between 0.5 and 2. Dequeueing the empty
        // queue throws.
        Assert.Equal(new[] { "at 0.5", "at 1", "at 1", "at 2", "at 3", "at 4", "at 5" }, order);
        Assert.Throws<InvalidOperationException>(() => queue.Dequeue());
    }

    [Fact]
    public void DefenseSoaksDamageFirstAndDeathIsAnnouncedOnce()
    {
        Host.Boot("Fight");
        var player = Find("Player").GetComponent<Player>();
        int deaths = 0;
        Game.O("PlayerDead").OnEventRaised += _ => deaths++;
        // Defense 3 against 5 damage: 3 is soaked and HP loses 2, from 100 to 98. Against 2
        // damage, defense alone drops from 3 to 1.
        player.currentDefense = 3;
        player.TakeDamage(5);
        Assert.Equal((98, 0), (player.currentHP, player.currentDefense));
        player.currentDefense = 3;
        player.TakeDamage(2);
        Assert.Equal((98, 1), (player.currentHP, player.currentDefense));
        // Adding 50 to defense 1 stops at 10. Then 108 damage is 10 soaked and 98 taken, ending at
        // 0. A further hit leaves HP at 0 and announces no second death.
        player.AddDefense(50);
        Assert.Equal(10, player.currentDefense);
        player.TakeDamage(108);
        player.TakeDamage(5);
        Assert.Equal((0, 1), (player.currentHP, deaths));
    }

    [Fact]
    public void EnemyDiesWhenDamageReachesItsHpAndOnlyOnce()
    {
        Host.Boot("Persistent");
        Host.Run(0.1f);
        var enemy = PoolTool.GetInstance().GetObjectFromPool("SmallMaster").GetComponent<EnemyBase>();
        // The first argument, 20, is the HP: 19 damage leaves 1, and the last 1 kills.
        enemy.InitEnemy(20, 1, 1, 1, 1, 10);
        int deaths = 0;
        Game.O("EnemyDead").OnEventRaised += _ => deaths++;
        enemy.TakeDamage(19);
        Assert.Equal((1, false), (enemy.HP, enemy.isDead));
        enemy.TakeDamage(1);
        Assert.True(enemy.isDead);
        // Damage after death keeps HP at 0, raises no second death event and leaves the enemy in
        // the Dead state.
        enemy.TakeDamage(5);
        Assert.Equal((0, true, 1, EnemyStateType.Dead), (enemy.HP, enemy.isDead, deaths, enemy.currentStateType));
    }

    [Fact]
    public void RoundEndsOnlyOnceItsSpawnsAreDoneAndNoEnemyIsLeft()
    {
        Host.Boot("Persistent");
        var progress = Find("GameProgressManager").GetComponent<GameProgressManager>();
        // InitGameRound starts at round 0 with spawning not yet marked over, so the last enemy's
        // death alone does not end the round.
        progress.InitGameRound();
        var enemy = new GameObject("Enemy");
        progress.SurvivalEnemyList.Add(enemy);
        progress.OnEnemyDeadEvent(enemy);
        Assert.Equal(0, progress.currentRound);
        progress.SurvivalEnemyList.Add(enemy);
        // Once spawning is marked over, the same death advances to round 1 and clears the flag for
        // the next round.
        progress.currentRoundOver = true;
        progress.OnEnemyDeadEvent(enemy);
        Assert.Equal((1, false), (progress.currentRound, progress.currentRoundOver));
    }

    [Fact]
    public void GridMarksCellsUnderWallsAndMapsWorldPointsToCells()
    {
        Host.Boot("Fight");
        var grid = Find("GridCreator").GetComponent<GridCreator>();
        Node[,] cells = grid.getGrid();
        // 26 by 16 cells of 1 unit, with cell (0, 0) centred at (-12.5, -7.5); cell i's centre is
        // at x -12.5 + i, so cell 16 is at 3.5.
        Assert.Equal((26, 16), (cells.GetLength(0), cells.GetLength(1)));
        Assert.Equal(new Vector3(-12.5f, -7.5f), cells[0, 0].worldPosition);
        // The wall at (4, 0), 1 by 5, touches the cells centred at x 3.5 and 4.5, y -2.5 to 2.5.
        Assert.False(cells[16, 8].walkable || cells[17, 10].walkable);
        // The neighbours at x 2.5 and 5.5, and the cell above at y 3.5, stay walkable.
        Assert.True(cells[15, 8].walkable && cells[18, 8].walkable && cells[16, 11].walkable);
        // Points off the grid are clamped; (0.2, 0.9) lies 13.2 and 8.9 units from the corner
        // (-13, -8), so in cell (13, 8).
        Assert.Equal(new Vector2Int(0, 0), grid.GetGridCoordinatesFromWorld(new Vector3(-20, -20)));
        Assert.Equal(new Vector2Int(13, 8), grid.GetGridCoordinatesFromWorld(new Vector3(0.2f, 0.9f)));
        Assert.Equal(new Vector2Int(25, 15), grid.GetGridCoordinatesFromWorld(new Vector3(12.99f, 7.99f)));
        // A grid over a collider away from the origin maps points from its own corner too.
        var far = new GameObject("FarGrid");
        far.SetActive(false);
        var area = far.AddComponent<BoxCollider2D>();
        (far.transform.position, area.size) = (new Vector3(10, 5), new Vector2(4, 2));
        var farGrid = far.AddComponent<GridCreator>();
        farGrid.girdcollider = area;
        far.SetActive(true);
        // The collider spans x 8 to 12 and y 4 to 6, so (8.2, 5.8) lies 0.2 and 1.8 from that
        // corner, in cell (0, 1).
        Assert.Same(farGrid.getGrid()[0, 1], farGrid.NodeFromWorldPoint(new Vector3(8.2f, 5.8f)));
        Bounds cell = grid.GetGridCellBounds(cells[2, 3]);
        Assert.Equal((new Vector3(-10.5f, -4.5f), new Vector3(1, 1, 0)), (cell.center, cell.size));
        var unit = new Bounds(Vector3.zero, Vector3.one);
        // Unit boxes offset by (0.5, 0.5) share a 0.5 × 0.5 = 0.25 area; boxes that only touch at
        // an edge share 0.
        Assert.Equal(0.25f, grid.CalculateOverlapArea(unit, new Bounds(new Vector3(0.5f, 0.5f), Vector3.one)));
        Assert.Equal(0f, grid.CalculateOverlapArea(unit, new Bounds(new Vector3(1, 0.5f), Vector3.one)));
    }

    [Fact]
    public void FlowFieldCountsStepsToThePlayerAndPointsAroundWalls()
    {
        Host.Boot("Fight");
        // Advances one step before reading the grids.
        Host.Run(0.05f);
        var field = Find("FellowFiled").GetComponent<FellowFiled>();
        // The player stands at the origin, in cell (13, 8).
        Assert.Equal((0, 3, -1), (field.DistanceGrid[13, 8], field.DistanceGrid[10, 8], field.DistanceGrid[16, 8]));
        // Behind the wall the way leads round its top end: 3 up, 5 across, 3 down.
        Assert.Equal(11, field.DistanceGrid[18, 8]);
        Assert.Equal((new Vector2(1, 0), new Vector2(0, 1), Vector2.zero), (field.VectorGrid[10, 8], field.VectorGrid[18, 8], field.VectorGrid[13, 8]));
        // A new BoxCollider2D is 1 by 1. Centred at (-2.5, 0.5), it fills cell (10, 8) alone and
        // takes that cell's vector.
        var enemy = new GameObject("Probe").AddComponent<BoxCollider2D>();
        enemy.transform.position = new Vector3(-2.5f, 0.5f);
        Assert.True(field.GetMoveVector(enemy) == new Vector2(1, 0));
        // Half in a cell pointing right, half in one pointing down-right: the area-weighted blend.
        enemy.transform.position = new Vector3(-2.5f, 1f);
        Assert.True(field.GetMoveVector(enemy) == new Vector2(1, -0.5f).normalized);
    }

    [Fact]
    public void LaunchDirectionsSpreadEvenlyFromTheBase()
    {
        SkillManager skills = null;
        // From base (0, 2), four directions start at the normalised base (0, 1) and step a quarter
        // turn counter-clockwise each time.
        Host.MakeAssets(() => skills = new GameObject("Skills").AddComponent<SkillManager>());
        var four = skills.GenerateUniformDirections(new Vector2(0, 2), 4);
        var expected = new[] { new Vector2(0, 1), new Vector2(-1, 0), new Vector2(0, -1), new Vector2(1, 0) };
        Assert.True(four.Length == 4 && four.Zip(expected).All(p => p.First == p.Second));
        // One direction is just the base normalised: (3, 4) / 5 = (0.6, 0.8). Zero directions give
        // an empty array.
        Assert.True(skills.GenerateUniformDirections(new Vector2(3, 4), 1).Single() == new Vector2(0.6f, 0.8f));
        Assert.Empty(skills.GenerateUniformDirections(Vector2.right, 0));
    }

    [Fact]
    public void ExperienceThresholdsFollowTheListThenGrow()
    {
        Host.Boot("Fight");
        Host.Run(0.05f);
        var player = Find("Player").GetComponent<Player>();
        var experience = Game.Var("PlayerExperience");
        // The threshold starts at 10; setting the level to 3, 4 and 6 changes it at once to 30, 45
        // and 135.
        var thresholds = new List<int> { experience.maxValue };
        foreach (int level in new[] { 3, 4, 6 })
        {
            player.currentLevel = level;
            thresholds.Add(experience.maxValue);
        }
        Assert.Equal(new[] { 10, 30, 45, 135 }, thresholds);
    }

    [Fact]
    public void PoolsAreKeyedByObjectNameAndPrefilled()
    {
        Host.Boot("Persistent");
        Host.Run(0.1f);
        var pools = PoolTool.GetInstance().ObjectPoolDictionary;
        // One pool for each of the four skills, two explosions and three enemies, keyed by name
        // and listed here in ordinal order.
        Assert.Equal(new[] { "BossMaster", "DartExplosion", "FlashBall", "MiddleMaster", "NormalDart", "NormalRocket", "NormalShield", "RocketExplosion", "SmallMaster" },
            pools.Keys.OrderBy(k => k, StringComparer.Ordinal));
        // Four of each skill, seven of each explosion and enemy, all distinct and all back in the pool.
        Assert.Equal(4 * 4 + 2 * 7 + 3 * 7, PoolTool.GetInstance().transform.childCount);
        // Inactive children are skipped by GetComponentsInChildren, so only the pool's own
        // transform being found means every prefilled object is inactive.
        Assert.Single(PoolTool.GetInstance().GetComponentsInChildren<Transform>());
    }

    [Fact]
    public void ChannelCallsEnabledListenersAndRecordsTheSender()
    {
        var channel = Game.I("SetSettingPanel");
        UIManager ui = null;
        IntEventListener listener = null;
        Host.RegisterScene("Channel", () =>
        {
            // A new GameObject starts active, so the setting panel turning inactive after raising
            // 0 shows the listener called setSettingPanel.
            ui = new GameObject("UIManager").AddComponent<UIManager>();
            ui.SettingPanel = new GameObject("SettingPanel");
            listener = ui.gameObject.AddComponent<IntEventListener>();
            listener.eventSO = channel;
            listener.response.AddPersistentListener((UnityAction<int>)ui.setSettingPanel);
        });
        Host.Boot("Channel");
        // The sender passed with the raise is kept as lastSender.
        channel.RaisEvent(0, "the menu");
        Assert.Equal((false, "the menu"), (ui.SettingPanel.activeSelf, channel.lastSender));
        // With the listener disabled, raising 1 leaves the panel inactive. The sender is still
        // recorded, as ui's ToString text.
        listener.enabled = false;
        channel.RaisEvent(1, ui);
        Assert.False(ui.SettingPanel.activeSelf);
        Assert.Equal(ui.ToString(), channel.lastSender);
    }
}
