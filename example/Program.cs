/*
 * Builds a small level from code and drives it from standard input, frame by frame. BuildLevel
 * empties the scene, creates each object with its box collider and scripts, keeps the camera and
 * both platform transforms in static fields and runs one zero-length frame. Main then turns each
 * line into a position change, a message or a run of frames, and prints the resulting state after
 * every non-blank line.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does the host's part: builds the level in code, turns each input line into the player's input
/// message and runs the frames, then prints the state.
/// </summary>
public static class Program
{
    /// <summary>
    /// Ground and both platforms go on this layer, and the player's mask is 1 &lt;&lt; 8 = 256, so
    /// BoxCast finds only those three; blocks left on layer 0 never match the mask.
    /// </summary>
    const int platformsLayer = 8;
    /// <summary>
    /// Set anew by each BuildLevel call and read by Main and by the tests.
    /// </summary>
    public static Transform camera, horizontalPlatform, verticalPlatform;

    /// <summary>
    /// Places a box collider of the given width and height centred on (x, y); the default layer 0
    /// is outside the player's platform mask.
    /// </summary>
    static GameObject Block(string name, float x, float y, float width, float height, int layer = 0)
    {
        var block = new GameObject(name) { layer = layer };
        block.transform.position = new Vector2(x, y);
        block.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return block;
    }

    public static GameObject BuildLevel()
    {
        // Each test builds its own level, so earlier objects and remembered contacts must go first
        // or their messages would reach the new scene.
        PlayerLoop.Clear();
        new GameObject("PositionManager").AddComponent<PositionManager>();
        var player = Block("Player", -7.4f, 4f, 1, 1);
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<AudioSource>();
        var movement = player.AddComponent<PlayerMovement>();
        // The field is non-public, so reflection sets it; if it is renamed, GetField returns null
        // and SetValue throws a NullReferenceException.
        typeof(PlayerMovement).GetField("platformsLayerMask", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(movement, (LayerMask)(1 << platformsLayer));
        Block("Ground", 0, 3, 30, 1, platformsLayer);
        var horizontal = Block("HorizontalPlatform", 85, 8, 3, 1, platformsLayer);
        horizontal.AddComponent<HorizontaMovePlatform>();
        horizontalPlatform = horizontal.transform;
        var vertical = Block("VerticalPlatform", 60, 15, 3, 1, platformsLayer);
        vertical.AddComponent<VerticalMovePlattform>();
        verticalPlatform = vertical.transform;
        var checkPoint = Block("CheckPoint", 10, 4, 1, 1);
        // As a trigger, an overlap with the player sends OnTriggerEnter2D with the other collider
        // rather than OnCollisionEnter2D.
        checkPoint.GetComponent<BoxCollider2D>().isTrigger = true;
        checkPoint.AddComponent<AudioSource>();
        checkPoint.AddComponent<CheckPoint>();
        // Spans y from -10.5 to -9.5 and x from -150 to 150, under the whole level.
        Block("Hazard", 0, -10, 300, 1).AddComponent<Respawn>();
        camera = new GameObject("Camera").transform;
        camera.position = new Vector3(0, 14, -10);
        camera.gameObject.AddComponent<CameraMovement>();
        // The scene starts: each script's Start runs before any input arrives.
        PlayerLoop.Run(0);
        return player;
    }

    public static void Frames(int count)
    {
        for (var i = 0; i < count; i++)
        {
            // Every frame advances 1/60 s, so 60 frames are one simulated second.
            PlayerLoop.Run(1f / 60);
        }
    }

    public static void Main()
    {
        var player = BuildLevel();
        var renderer = player.GetComponent<SpriteRenderer>();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces are dropped, so an empty or all-space line gives no words and prints
            // nothing.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "wait")
            {
                // A missing count throws IndexOutOfRangeException and a non-number throws
                // FormatException, which ends the program.
                Frames(int.Parse(words[1]));
            }
            else
            {
                if (words[0] == "goto")
                {
                    // Invariant culture makes "1.5" parse the same on any locale; z becomes 0
                    // through the Vector2 to Vector3 conversion.
                    player.transform.position = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                }
                else
                {
                    // "Jump" becomes "OnJump"; the name is case-sensitive, and a word matching no
                    // method on any player component does nothing.
                    player.SendMessage("On" + words[0]);
                }
                // Moves and messages take effect over one frame, while "wait" runs exactly its
                // count with no extra frame.
                Frames(1);
            }
            Console.WriteLine($"player {player.transform.position} velocity {player.GetComponent<Rigidbody2D>().velocity} " +
                $"sprite {renderer.sprite.name} flipX {renderer.flipX} " +
                $"camera {camera.position} platforms {horizontalPlatform.position} {verticalPlatform.position} " +
                $"respawn {PositionManager.Instance.respawnPosition}");
        }
    }
}
