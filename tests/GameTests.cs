/*
 * Drives the scene through Program.Run commands and checks counts, labels, colours and positions.
 * The constructor calls Program.Build, which clears the engine's static state, so each test starts
 * from a fresh scene one frame old. xUnit runs the tests of one class one after another, which
 * that shared state needs. Each wait becomes frames of 0.02 s, so the times below include Build's
 * frame.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static Program;

// One class, since the engine's state is static; each test starts from the scene that the host builds.
public class GameTests
{
    public GameTests()
    {
        Program.Build();
    }

    static Color Colour(int tile) => Program.Tiles[tile].gameObject.GetComponent<SpriteRenderer>().color;

    [Fact]
    public void WavesOfTenThenFourteenEnemiesStartFiveSecondsApart()
    {
        Program.Run("wait 5.1");
        Assert.Equal(0, Count<EnemyMovement>());
        Program.Run("wait 0.2");
        Assert.Equal(1, Count<EnemyMovement>());
        Program.Run("wait 2");
        Assert.Equal(10, Count<EnemyMovement>());
        Program.Run("wait 18.5");
        Assert.Equal(14, Count<EnemyMovement>());
    }

    [Fact]
    public void EnemiesWalkThePathAndEachLeakCostsALife()
    {
        // At t = 8.22 s the first enemy is near (-2, 2), on the path leg from (-2, 0) to (-2, 3),
        // and the label still reads 5.
        Program.Run("wait 8.2");
        Vector2 first = Object.FindObjectsOfType<EnemyMovement>()[0].transform.position;
        Assert.True(Vector2.Distance(first, new Vector2(-2, 2)) < 0.1f);
        Assert.Equal("5", Program.Health.text);
        // By t = 15.12 s the label reads 4 and nine enemies remain.
        Program.Run("wait 6.9");
        Assert.Equal("4", Program.Health.text);
        Assert.Equal(9, Count<EnemyMovement>());
    }

    [Fact]
    public void LeaksAtZeroLivesLogAndLeaveTheLabelAtZero()
    {
        var log = new StringWriter();
        // SetOut catches the console, where Debug.Log and the engine's error messages go; by t =
        // 18.02 s the label reads 0 and "Your Dead" appears five times.
        Console.SetOut(log);
        Program.Run("wait 18");
        Assert.Equal("0", Program.Health.text);
        Assert.Equal(5, log.ToString().Split("Your Dead").Length - 1);
    }

    [Fact]
    public void HoverPaintsATileAndLeavingRestoresItsColour()
    {
        var own = Colour(1);
        Program.Run("hover 1");
        Assert.NotEqual(own, Colour(1));
        Program.Run("hover 2");
        Assert.Equal(own, Colour(1));
        Assert.NotEqual(own, Colour(2));
    }

    [Fact]
    public void BuyingPlacesATowerForFiftyDollars()
    {
        Program.Run("click 1");
        Program.Run("cancel");
        Assert.False(Program.Menus[1].activeSelf);
        Program.Run("click 0");
        // Clicking tile 1 while tile 0's menu is shown leaves that menu up and doesn't open tile
        // 1's.
        Program.Run("click 1");
        Assert.True(Program.Menus[0].activeSelf);
        Assert.False(Program.Menus[1].activeSelf);
        Program.Run("buy");
        Assert.Equal("$50", Program.Money.text);
        Assert.False(Program.Menus[0].activeSelf);
        Assert.Equal(Program.Tiles[0].transform.position, Object.FindObjectsOfType<TurretScript>().Single().transform.position);
        Program.Run("click 0");
        Assert.False(Program.Menus[0].activeSelf);
    }

    [Fact]
    public void BuyingWithLessThanFiftyDollarsOnlyClosesTheMenu()
    {
        Program.Run("click 0");
        Program.Run("buy");
        Program.Run("click 1");
        Program.Run("buy");
        Program.Run("click 2");
        Program.Run("buy");
        Assert.Equal("$0", Program.Money.text);
        Assert.False(Program.Menus[2].activeSelf);
        Assert.Equal(2, Count<TurretScript>());
    }

    [Fact]
    public void TurretTurnsFiresEverySecondAndDropsATargetThatLeavesRange()
    {
        Program.Run("click 0");
        Program.Run("buy");
        Program.Run("wait 5.7");
        var turret = Object.FindObjectsOfType<TurretScript>().Single().transform;
        // For a rotation about z alone, twice atan2(z, w) is the angle in degrees; it is near 50
        // at t = 5.72 s.
        Assert.InRange(2 * Math.Atan2(turret.rotation.z, turret.rotation.w) * Mathf.Rad2Deg, 47, 53);
        Assert.Equal(0, Count<Bullet>());
        Program.Run("wait 0.6");
        Assert.Equal(1, Count<Bullet>());
        Program.Run("wait 2.1");
        Assert.Equal(1, Count<Bullet>());
        Program.Run("wait 2.6");
        // By t = 11.02 s no target is in range, and the rotation holds for the next second.
        var idle = turret.rotation;
        Program.Run("wait 1");
        Assert.Equal(idle, turret.rotation);
    }

    [Fact]
    public void TheSecondHitKillsAnEnemyAndPaysItsWorth()
    {
        Program.Run("click 0");
        Program.Run("buy");
        Program.Run("wait 6.5");
        // There are six enemies and $50 at t = 6.52 s; by 7.62 s there are nine enemies and $60.
        Assert.Equal(6, Count<EnemyMovement>());
        Assert.Equal("$50", Program.Money.text);
        Program.Run("wait 1.1");
        Assert.Equal(9, Count<EnemyMovement>());
        Assert.Equal("$60", Program.Money.text);
        Program.Run("wait 18.2");
        Assert.True(Count<EnemyMovement>() > 0);
    }

    [Fact]
    public void RaisingBulletsPerSecondMakesATurretFireFaster()
    {
        Program.Run("click 0");
        Program.Run("buy");
        // Set writes bps on the live turret by reflection, and with it the $60 shows by t = 6.52
        // s.
        Program.Set(Object.FindObjectsOfType<TurretScript>().Single(), "bps", 2f);
        Program.Run("wait 6.5");
        Assert.Equal("$60", Program.Money.text);
    }

    [Fact]
    public void ABulletWhoseTargetIsGoneFliesOnAndIsRemovedAfterFiveSeconds()
    {
        var target = new GameObject("Target");
        target.transform.position = new Vector3(1, -5, 0);
        // The bullet is an active copy of the inactive prefab. The target has no collider, so no
        // contact removes the bullet, and the target is dropped at the end of the frame after the
        // destroy call.
        var bullet = Object.Instantiate(Program.BulletPrefab, new Vector3(0, -5, 0), Quaternion.identity);
        bullet.GetComponent<Bullet>().SetTarget(target.transform);
        Program.Run("wait 0.02");
        Object.Destroy(target);
        Program.Run("wait 1");
        Assert.True(bullet.transform.position.x > 5);
        Program.Run("wait 3.9");
        // The implicit bool turns false once the engine has removed the bullet, which happens
        // between 4.92 and 5.12 s after the first wait began.
        Assert.True(bullet);
        Program.Run("wait 0.2");
        Assert.False(bullet);
    }
}
