/*
 * xUnit tests drive the example host, with each test first calling Start to rebuild the level from
 * nothing. Commands go through Run, and the tests check either the Status text or positions read
 * straight from the objects Program holds. Because the engine's state is static, every test
 * depends on Start clearing the previous test's scene.
 */
using UnityEngine;
using Xunit;
using static Program;

// One class, so the tests run one at a time: the engine's state is static.
public class Jobs
{
    static string Do(params string[] commands)
    {
        // Every command must be one that Run accepts, so a mistyped command fails the test instead
        // of being skipped.
        foreach (var c in commands) Assert.True(Run(c));
        return Status();
    }
    static Vector3 At(GameObject g) => g.transform.position;

    [Fact]
    public void Walk()
    {
        Start();
        // 1.00 matches 10 frames of 0.02 s at the speed of 5 set in Level.
        Assert.Contains("player=1.00,0.50 facing=1 moving=True", Do("move 1", "wait 10"));
        // move 0 stops the walk and keeps the facing.
        Assert.Contains("player=0.50,0.50 facing=-1 moving=False", Do("move -1", "wait 5", "move 0", "wait 10"));
    }

    [Fact]
    public void JumpLiftsAndLandsButNotInTheAir()
    {
        Start();
        Do("jump", "wait 15");
        Assert.True(At(player).y > 2);
        // A jump in the air latches nothing that would soften the landing.
        Assert.Contains("player=0.00,0.50", Do("jump", "wait 69"));
    }

    [Fact]
    public void SeedPickup()
    {
        Start();
        // Walking right for 80 frames passes the seeds at 3, 5 and 6.5, giving one salum and two
        // mushrooms.
        Assert.Contains("seeds=platform:0,salum:1,mushroom:2", Do("move 1", "wait 80"));
        Assert.Empty(Object.FindObjectsOfType<SeedItem>());
    }

    [Fact]
    public void Planting()
    {
        Start();
        Assert.Contains("seeds=platform:0,salum:0,mushroom:0 plant=waiting", Do("move -1", "wait 40"));
        // With no seeds, the waiting plant keeps only its trigger collider enabled, and the stem
        // stays off.
        Assert.All(plant.transform.GetComponentsInChildren<Collider2D>(true), c => Assert.Equal(c.isTrigger, c.enabled));
        // The scene is rebuilt so the second run starts over with empty counters.
        Start();
        // On the way back the plant grown by default spends nothing, the waiting one one mushroom.
        Assert.Contains("mushroom:1 plant=grown", Do("move 1", "wait 80", "move -1", "wait 120"));
        Assert.All(plant.transform.GetComponentsInChildren<Collider2D>(true), c => Assert.Equal(!c.isTrigger, c.enabled));
        // Passing the plants again spends no further mushroom.
        Assert.Contains("mushroom:1 plant=grown", Do("move 1", "wait 20", "move -1", "wait 20"));
    }

    [Fact]
    public void PlatformTurnsSolid()
    {
        Start();
        Assert.Contains("platform=solid", Do("move 1", "wait 90"));
    }

    [Fact]
    public void BumperPushesUp()
    {
        Start();
        Do("move -1", "wait 60");
        Assert.True(At(player).y > 2);
    }

    [Fact]
    public void HammerFliesTheWayFacedAndIsRemovedFarAway()
    {
        Start();
        Assert.Contains("hammers=1", Do("move -1", "move 0", "jump", "wait 20", "shoot", "wait 10"));
        Assert.True(At(Object.FindObjectsOfType<HammerBullet>()[0].gameObject).x < At(player).x - 1);
        Assert.Contains("hammers=0", Do("wait 250"));
    }

    [Fact]
    public void EnemyPatrols()
    {
        Start();
        Do("wait 50");
        // After 50 frames, or 1 s, the enemy is near 16, halfway between Start at 14 and End at
        // 18.
        Assert.InRange(At(enemy).x, 15.9f, 16.1f);
        Assert.True(enemy.GetComponent<SpriteRenderer>().flipX);
        Do("wait 100");
        Assert.InRange(At(enemy).x, 15.9f, 16.1f);
        Assert.False(enemy.GetComponent<SpriteRenderer>().flipX);
    }

    [Fact]
    public void HitsTakeLifeAndWin()
    {
        Start();
        Assert.Contains("hammers=0 enemy=2@", Do("move 1", "wait 80", "move 0", "shoot", "wait 60"));
        // The bar's x scale shows life as a fraction: 2 of 3 gives 0.67.
        Assert.Contains("bar=0.67", Status());
        Assert.Contains("hammers=0 enemy=gone bar=0.00 flip=False win=shown", Do("shoot", "wait 60", "shoot", "wait 60"));
    }

    [Theory]
    [InlineData("move 1", "wait 300")] // into the enemy
    [InlineData("move -1", "wait 300")] // off the edge onto the Restarter
    [InlineData("move 1", "wait 80", "restart")]
    public void RestartReloads(params string[] commands)
    {
        Start();
        // All three ways back end in the freshly built level: player at the start, facing right,
        // no seeds.
        Assert.Contains("player=0.00,0.50 facing=1 moving=False seeds=platform:0,salum:0,mushroom:0", Do(commands));
    }

    [Fact]
    public void CameraFollowsEased()
    {
        Start();
        Do("move 1", "jump", "wait 10");
        Assert.InRange(At(cam).x, 0.1f, At(player).x - 0.1f);
        Assert.InRange(At(cam).y, 0.6f, At(player).y - 0.1f);
        Do("move 0", "wait 150");
        // The camera follows in x and y but keeps its z of -10.
        Assert.True(Vector2.Distance(At(cam), At(player)) < 0.01f && At(cam).z == -10);
    }

    [Fact]
    public void StartMenuHidesOnPressOnly()
    {
        Start();
        // A release on its own must leave the start menu shown.
        Input(jump, 0f, false);
        Assert.Contains("menu=shown", Status());
        Assert.Contains("menu=hidden", Do("jump"));
    }
}
