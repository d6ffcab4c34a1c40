using CnControls;
using UnityEngine;
using Xunit;

/// <summary>J15 movement: the joystick drives the player's CharacterController.</summary>
public class MovementTests
{
    [Fact]
    public void DraggingTheJoystickWalksThePlayerWithFootstepsAndTheSaveKeepsHisPlace()
    {
        Play.World();
        SimpleJoystick joystick = Play.Go("Joystick").GetComponent<SimpleJoystick>();
        Transform player = Play.Go("PlayerMax").transform;
        AudioSource steps = player.GetComponent<AudioSource>();
        Host.HoldJoystick(joystick, new Vector2(0, 50));
        Host.RunSeconds(1);
        // The camera looks north (+z) from the south: the stick's up walks north at 5 units a second.
        Assert.Equal(55f, player.position.z, 1);
        Assert.Equal(50f, player.position.x, 3);
        Assert.Equal(0f, player.position.y, 3);
        Assert.Equal(0f, player.eulerAngles.y, 1);
        Assert.True(steps.isPlaying);
        Assert.InRange(steps.pitch, 0.8f, 1.1f);
        Assert.True(player.GetComponentInChildren<Animator>().GetBool("isWalking"));

        Host.ReleaseJoystick(joystick);
        Host.RunFrame();
        Vector3 stop = player.position;
        Host.RunSeconds(0.5f);
        Assert.Equal(stop, player.position);
        Assert.False(player.GetComponentInChildren<Animator>().GetBool("isWalking"));
        Assert.Equal(stop, new Vector3(Game.current.character.x, Game.current.character.y, Game.current.character.z));

        // The game saves itself after 10 s; the next load puts the player where he stood.
        Host.RunSeconds(10);
        Host.LoadScene("Home");
        Host.RunFrame();
        Assert.Equal(stop, Play.Go("PlayerMax").transform.position);
        Play.NoErrors();
    }

    [Fact]
    public void TheStickIsReadRelativeToTheCameraAndJitterIsIgnored()
    {
        Play.World();
        SimpleJoystick joystick = Play.Go("Joystick").GetComponent<SimpleJoystick>();
        Transform player = Play.Go("PlayerMax").transform;
        Camera.main.transform.eulerAngles = new Vector3(60, 90, 0);
        Host.HoldJoystick(joystick, new Vector2(1, 0));
        Host.RunSeconds(1);
        Assert.Equal(new Vector3(50, 0, 50), player.position);
        Assert.False(player.GetComponent<AudioSource>().isPlaying);

        // The camera looks east: the stick's right walks south.
        Host.HoldJoystick(joystick, new Vector2(50, 0));
        Host.RunSeconds(1);
        Assert.Equal(45f, player.position.z, 1);
        Assert.Equal(50f, player.position.x, 3);
        Assert.Equal(180f, player.eulerAngles.y, 1);
        Play.NoErrors();
    }
}
