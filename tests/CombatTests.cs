/*
 * Tests the player's ray gun and the enemies: targeting by clicking an enemy, bolts fired from a
 * charge that drains by 3 a shot and refills, far targets and low charge refused, and an enemy
 * that walks its waypoints, stops to attack a player in range and dies from his bolts. Enemy
 * builds an enemy with its own waypoint path under Enviroment; Charge and Bolts read the gun's
 * slider and the live bolts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J12 targeting and shooting, J13 enemies.</summary>
public class CombatTests
{
    // The player stands at (50, 0, 50); an enemy is placed under Enviroment, walking its waypoints.
    static WanderingAI Enemy(Vector3 at, params Vector3[] points)
    {
        GameObject env = Play.Go("Enviroment");
        GameObject wp = Build.Go("Waypoints", env);
        // The path object is built inactive, so Unity delays the Awake and OnEnable of the
        // Waypoints added below until SetActive(true), after the points and pointsEditor exist.
        wp.SetActive(false);
        foreach (Vector3 p in points) Build.Go("Point", wp).transform.position = p;
        // pointsEditor is sized to the point count, but its entries are left null.
        wp.AddComponent<Waypoints>().pointsEditor = new Transform[points.Length];
        wp.SetActive(true);
        WanderingAI ai = Prefabs.Place(Prefabs.Enemy, env.transform, at).GetComponent<WanderingAI>();
        ai._waypoints = wp.GetComponent<Waypoints>();
        return ai;
    }

    static Slider Charge() => Play.Find<PlayerControllerManager>()._rayGun._weaponSLider;
    static int Bolts() => Object.FindObjectsOfType<Bolt>().Length;

    [Fact]
    public void ClickingAnEnemyTargetsItAndTheShootButtonFiresABolt()
    {
        Play.World();
        // One waypoint at (53, 0, 54), 3 across and 4 ahead of the player at (50, 0, 50): a
        // distance of 5.
        WanderingAI enemy = Enemy(new Vector3(53, 0, 54), new Vector3(53, 0, 54));
        Transform player = Play.Go("PlayerMax").transform;
        Assert.True(Host.Click(enemy.gameObject));
        Assert.Equal("mat_selected", enemy.GetComponent<Renderer>().material.name);
        // Targeting turns the player toward it: atan2(3, 4) ≈ 36.87 degrees, checked to one
        // decimal place.
        Assert.Equal(Mathf.Atan2(3, 4) * Mathf.Rad2Deg, player.eulerAngles.y, 1);
        Assert.Equal(3f, player.eulerAngles.x, 2);

        Play.Click("Shoot_Button");
        Assert.Equal(1, Bolts());
        // One shot takes 3 from the full 100 and shows the slider.
        Assert.Equal(97f, Charge().value);
        Assert.True(Charge().gameObject.activeSelf);
        Host.RunSeconds(1);
        // Within a second the bolt has hit, leaving 20 health, and is gone.
        Assert.Equal(20, enemy._health);
        Assert.Equal(0, Bolts());
        Play.NoErrors();
    }

    [Fact]
    public void AFarTargetIsRefusedAndDropped()
    {
        Play.World();
        // At (50, 0, 60) the enemy is 10 away, against the 5 accepted above, and is refused.
        WanderingAI enemy = Enemy(new Vector3(50, 0, 60), new Vector3(50, 0, 60));
        Host.RunFrame();
        float facing = Play.Go("PlayerMax").transform.eulerAngles.y;
        Assert.True(Host.Click(enemy.gameObject));
        Assert.Equal("Object out of range.", Play.Find<NotificationController>()._notificationText.text);
        // A refused target does not turn the player.
        Assert.Equal(facing, Play.Go("PlayerMax").transform.eulerAngles.y);
        Host.RunFrame();
        // One frame later the selection material is dropped and targeting is off.
        Assert.Equal("mat_enemy", enemy.GetComponent<Renderer>().material.name);
        Assert.False(Play.Find<PlayerControllerManager>()._isTargeting);
        Play.NoErrors();
    }

    [Fact]
    public void UnderThreeChargeTheShotIsRefusedWithSteamAndRedFlashesThenTheGunRecharges()
    {
        Play.World();
        // From 100 at 3 a shot, 33 shots use 99 and leave 1; the 34th finds less than 3 and is
        // refused.
        for (int i = 0; i < 34; i++) Play.Click("Shoot_Button");
        Assert.Equal(33, Bolts());
        Assert.Equal(1f, Charge().value);
        GameObject steam = Play.Find<PlayerControllerManager>()._rayGun._steamAndSound;
        Assert.True(steam.activeSelf);
        Image fill = Charge().GetComponentInChildren<Image>();
        // The fill is red at 1.1 seconds and black by 2.1; the charge then holds at 1 for 5 more
        // seconds before refilling to 100, after which the slider hides.
        Host.RunSeconds(1.1f);
        Assert.Equal(Color.red, fill.color);
        Host.RunSeconds(1);
        Assert.Equal(Color.black, fill.color);
        Host.RunSeconds(5);
        Assert.Equal(1f, Charge().value);
        Assert.True(Host.RunUntil(() => !Charge().gameObject.activeSelf, 15));
        Assert.Equal(100f, Charge().value);
        Assert.False(steam.activeSelf);
        Assert.Equal(0, Bolts());
        Play.NoErrors();
    }

    [Fact]
    public void AnEnemyWalksIntoRangeShootsThePlayerAndDiesFromHisBolts()
    {
        // Home's enemy walks its path from z 90 to 110; the player waits beside it.
        Play.World();
        WanderingAI enemy = Play.Find<WanderingAI>();
        Transform player = Play.Go("PlayerMax").transform;
        // The player waits beside the far end of the path, at z 110.
        player.position = new Vector3(124, 0, 110);
        Host.RunSeconds(1);
        // One second into its walk from z 90 the enemy is at about 92.
        Assert.Equal(92f, enemy.transform.position.z, 1);
        Assert.Equal("WALKING", enemy._stance);
        Assert.True(Host.RunUntil(() => enemy._stance == "ATTACKING", 10));
        float z = enemy.transform.position.z;
        // It stops to attack between 5.9 and 6 from the player and switches to its idle animation.
        Assert.InRange(Vector3.Distance(enemy.transform.position, player.position), 5.9f, 6f);
        Assert.True(enemy.GetComponent<Animator>().GetBool("isIdle"));
        // A hit brings the player's HP to 90 within 2 seconds.
        Assert.True(Host.RunUntil(() => Game.current.character.characterHP == 90, 2));

        Assert.True(Host.Click(enemy.gameObject));
        for (int i = 0; i < 3; i++) Play.Click("Shoot_Button");
        // Three bolts kill it within 2 seconds.
        Assert.True(Host.RunUntil(() => enemy.isDead, 2));
        int hp = Game.current.character.characterHP;
        // A dead enemy neither shoots nor moves: HP and z are unchanged 8 seconds on, and all
        // bolts are gone.
        Host.RunSeconds(8);
        Assert.Equal(hp, Game.current.character.characterHP);
        Assert.Equal(z, enemy.transform.position.z);
        Assert.Equal(0, Bolts());
        Play.NoErrors();
    }

    [Fact]
    public void AnEnemyAttacksOnlyWhileThePlayerIsInRange()
    {
        Play.World();
        // A patrol between x 46 and 54 along z 60, 10 ahead of the player.
        WanderingAI enemy = Enemy(new Vector3(46, 0, 60), new Vector3(54, 0, 60), new Vector3(46, 0, 60));
        CnControls.SimpleJoystick joystick = Play.Go("Joystick").GetComponent<CnControls.SimpleJoystick>();
        // Walking forward brings the player into range; the enemy must turn to attack within 2
        // seconds.
        Host.HoldJoystick(joystick, new Vector2(0, 50));
        Assert.True(Host.RunUntil(() => enemy._stance == "ATTACKING", 2));
        Host.ReleaseJoystick(joystick);
        Assert.True(Host.RunUntil(() => Game.current.character.characterHP == 90, 2));

        // Two seconds walking back take him out of range: the enemy walks again, leaves idle and
        // moves along x without another hit.
        Host.HoldJoystick(joystick, new Vector2(0, -50));
        Host.RunSeconds(2);
        Host.ReleaseJoystick(joystick);
        Assert.Equal("WALKING", enemy._stance);
        Assert.False(enemy.GetComponent<Animator>().GetBool("isIdle"));
        float x = enemy.transform.position.x;
        Host.RunSeconds(5);
        Assert.NotEqual(x, enemy.transform.position.x);
        Assert.Equal(90, Game.current.character.characterHP);
        Play.NoErrors();
    }
}
