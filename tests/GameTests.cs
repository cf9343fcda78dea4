/*
 * Checks the level's scripts through the same host that Program uses. xUnit makes a new class
 * instance for each test, so each test starts from a freshly built level and the static scene left
 * by the last test is cleared. Tests drive the player with the messages Main would send, move it
 * directly and run frames, then assert on velocity, sprite, flip, camera, platform positions and
 * the respawn point. Sounds are checked by capturing the console, since the stub's AudioSource
 * prints a line instead of playing.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's scene is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    readonly GameObject player = Program.BuildLevel();

    static string Output(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        // Removing carriage returns lets the expected "\n" strings match where WriteLine ends
        // lines with "\r\n".
        return output.ToString().Replace("\r", "");
    }

    /// <summary>
    /// Moving and then running frames lets the physics step send any enter or exit messages for the
    /// new spot before the scripts update.
    /// </summary>
    void Goto(float x, float y, int frames = 1)
    {
        player.transform.position = new Vector2(x, y);
        Program.Frames(frames);
    }

    Vector2 Velocity => player.GetComponent<Rigidbody2D>().velocity;

    [Fact]
    public void ChargedJumpLaunchesByTheChargeOnlyFromTheGround()
    {
        var renderer = player.GetComponent<SpriteRenderer>();
        player.SendMessage("OnChargeJump");
        Program.Frames(1);
        Assert.Equal("Finger_spritesheet_0", renderer.sprite.name);
        Program.Frames(60);
        Assert.Equal("Finger_spritesheet_4", renderer.sprite.name);
        // Exactly one sound line means the jump left the ground once.
        Assert.Equal("Player plays its sound\n", Output(() => player.SendMessage("OnJump")));
        Assert.Equal(50.83, Velocity.x, 0.01);
        Assert.Equal(55.92, Velocity.y, 0.01);

        player.SendMessage("OnChargeJump");
        Program.Frames(30);
        // At y 50 the player is far from any platform, so the second charged jump plays no sound
        // and leaves the earlier velocity unchanged.
        Goto(0, 50);
        Assert.Empty(Output(() => player.SendMessage("OnJump")));
        Assert.Equal(50.83, Velocity.x, 0.01);
        Goto(-7.4f, 4);
        player.SendMessage("OnJump");
        // Back on the ground, an uncharged jump launches at (5, 5.5), the same as in the facing
        // test.
        Assert.Equal(new Vector2(5, 5.5f), Velocity);
    }

    [Fact]
    public void LookingLeftFlipsTheSpriteAndTheJump()
    {
        player.SendMessage("OnLookLeft");
        player.SendMessage("OnJump");
        Assert.True(player.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(new Vector2(-5, 5.5f), Velocity);
        player.SendMessage("OnLookRight");
        player.SendMessage("OnJump");
        Assert.False(player.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(new Vector2(5, 5.5f), Velocity);
    }

    [Fact]
    public void CameraFollowsWithinItsHeightBand()
    {
        Goto(0, 50);
        // At player y 50 the camera sits at 42, eight below; at y 4 it stays at 14, its starting
        // height, while x follows in both.
        Assert.Equal(new Vector3(0, 42, -10), Program.camera.position);
        Goto(5, 4);
        Assert.Equal(new Vector3(5, 14, -10), Program.camera.position);
    }

    [Fact]
    public void HorizontalPlatformCarriesThePlayerAndTurnsAtItsEnds()
    {
        var platform = Program.horizontalPlatform;
        // The player's centre is 0.9 above the platform's and their half-heights sum to 1, so they
        // touch; after 60 frames both are at x 88.
        Goto(85, 8.9f, 60);
        Assert.Equal(88, platform.position.x, 0.1);
        Assert.Equal(88, player.transform.position.x, 0.1);
        Goto(0, 30, 180);
        Assert.Equal(93, platform.position.x, 0.1);
        Program.Frames(280);
        Assert.Equal(85, platform.position.x, 0.1);
        // After the player is moved to (0, 30), the platform runs on to 93 and back to 85 while
        // the player's x stays at 0.
        Assert.Equal(0, player.transform.position.x);
    }

    [Fact]
    public void VerticalPlatformCarriesThePlayerAndTurnsAtItsEnds()
    {
        var platform = Program.verticalPlatform;
        // As with the horizontal platform, 0.9 apart overlaps, so the player rides from 15.9 up to
        // 17.9 with the platform.
        Goto(60, 15.9f, 60);
        Assert.Equal(17, platform.position.y, 0.1);
        Assert.Equal(17.9, player.transform.position.y, 0.1);
        Goto(0, 30, 120);
        Assert.Equal(19, platform.position.y, 0.1);
        Program.Frames(240);
        Assert.Equal(13, platform.position.y, 0.1);
        Assert.Equal(30, player.transform.position.y);
    }

    [Fact]
    public void CheckPointMovesTheRespawnPointAndSoundsOnce()
    {
        // The player placed on the checkpoint overlaps its trigger in the next frame.
        Assert.Equal("CheckPoint plays its sound\n", Output(() => Goto(10, 4)));
        Assert.Equal(new Vector2(10, 4), PositionManager.Instance.respawnPosition);
        Goto(-7.4f, 4);
        PositionManager.Instance.respawnPosition = new Vector2(0, 0);
        // Entering again sets the respawn point back to (10, 4) but plays no sound.
        Assert.Empty(Output(() => Goto(10, 4)));
        Assert.Equal(new Vector2(10, 4), PositionManager.Instance.respawnPosition);
    }

    [Fact]
    public void HazardPutsThePlayerBackAtTheRespawnPoint()
    {
        // At y -9.2 the player is 0.8 from the hazard's centre at -10, within the summed
        // half-heights of 1, so they touch.
        Goto(0, -9.2f);
        Assert.Equal(new Vector3(-7.4f, 4, 0), player.transform.position);
        Goto(10, 4);
        Goto(0, -9.2f);
        Assert.Equal(new Vector3(10, 4, 0), player.transform.position);
    }

    [Fact]
    public void PositionManagerKeepsTheFirstInstance()
    {
        var first = PositionManager.Instance;
        Assert.Equal(new Vector2(-7.4f, 4), first.respawnPosition);
        var second = new GameObject("PositionManager").AddComponent<PositionManager>();
        Assert.Same(first, PositionManager.Instance);
        // The second manager's object is destroyed, so the stub's equality treats it as null.
        Assert.True(second.gameObject == null);
    }
}
