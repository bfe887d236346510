/*
 * Checks the player's input and character code: the on-screen joystick and buttons feeding
 * VirtualInput, keyboard axes and presses becoming AlienPlayerController patterns, animations and
 * looping sounds, health limits with their sounds, and timed voice lines. Each test sets inputs on
 * Host, advances time with Host.Frame or Host.Run, then reads Host.played, counted by name through
 * Count, and usually requires Host.errors to stay empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Pattern = AlienPlayerController.BehaviourPattern;

public class PlayerTests {
    /// <summary>
    /// Puts back, fire and jump widgets on one object but gives the thumb its own child object, so
    /// its local position can be read after a drag.
    /// </summary>
    static JoystickAndButtonController Pad(GameObject go) {
        JoystickAndButtonController pad = go.AddComponent<JoystickAndButtonController>();
        pad.joystick = go.AddComponent<TouchJoystick>();
        pad.joystick.back = go.AddComponent<UIWidget>();
        pad.joystick.thumb = new GameObject("Thumb").AddComponent<UIWidget>();
        pad.joystick.thumb.transform.parent = go.transform;
        pad.fireButton = go.AddComponent<UIButton>();
        pad.jumpButton = go.AddComponent<UIButton>();
        return pad;
    }

    static int Count(string name) => Host.played.Count(p => p.name == name);

    [Fact]
    public void TouchJoystickAndButtonsWriteVirtualInput() {
        Play.Reset();
        Camera cam = new GameObject("UICamera").AddComponent<Camera>();
        // The camera renders only layer 8, the layer the joystick object is given next, so the
        // drags below reach that object.
        cam.cullingMask = 1 << 8;
        cam.orthographicSize = 360f;
        GameObject go = new GameObject("Joystick") { layer = 8 };
        go.transform.position = new Vector3(100f, 50f, 0f);
        JoystickAndButtonController pad = Pad(go);
        // In NGUI a touch ID of -1 is the left mouse button, so this press binds the joystick to
        // the mouse position set below.
        UICamera.currentTouchID = -1;
        pad.joystick.OnThumbPress();
        pad.fireButton.state = UIButtonColor.State.Pressed;
        Host.Mouse(new Vector3(765f, 385f, 0f));
        Host.Frame();
        Host.Frame();
        // The first mouse point reads as a quarter deflection to the right and a quarter down in
        // VirtualInput.
        Assert.Equal(0.25f, VirtualInput.GetAxis(VirtualInput.Axis.Horizontal), 3);
        Assert.Equal(-0.25f, VirtualInput.GetAxis(VirtualInput.Axis.Vertical), 3);
        Assert.True(VirtualInput.GetButtonDown(VirtualInput.Button.Fire));
        Assert.False(VirtualInput.GetButton(VirtualInput.Button.Jump));
        // Further right the axis saturates at 1 while the thumb stops at 50 local units; the
        // still-pressed fire button now reads as held, no longer as newly down.
        Host.Mouse(new Vector3(940f, 410f, 0f));
        Host.Frame();
        Assert.True(VirtualInput.GetButton(VirtualInput.Button.Fire));
        Assert.False(VirtualInput.GetButtonDown(VirtualInput.Button.Fire));
        Assert.Equal(1f, pad.joystick.axis.x, 3);
        Assert.Equal(50f, pad.joystick.thumb.transform.localPosition.x, 3);
        // Rebound to finger 1, the joystick must ignore finger 0, listed first, and give the same
        // 0.25 for the same point as the first mouse position.
        UICamera.currentTouchID = 1;
        pad.joystick.OnThumbPress();
        Touch thumb = new Touch { fingerId = 1, position = new Vector2(765f, 385f) };
        Host.Touches(new Touch { fingerId = 0 }, thumb);
        Host.Frame();
        Assert.Equal(0.25f, pad.joystick.axis.x, 3);
        Host.Touches(thumb);
        Host.Frame();
        Assert.Equal(0.25f, pad.joystick.axis.x, 3);
        pad.joystick.OnThumbRelease();
        pad.fireButton.state = UIButtonColor.State.Normal;
        Host.Frame();
        Assert.Equal(Vector2.zero, pad.joystick.axis);
        Assert.Equal(0f, VirtualInput.GetAxis(VirtualInput.Axis.Horizontal));
        Assert.False(VirtualInput.GetButton(VirtualInput.Button.Fire));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void KeyboardAxesMoveAndTurnThePlayerWithWalkThenIdleAnimation() {
        GameState game = Play.StartGame(GameManager.MapType.FreePlay1);
        AlienPlayerController c = game.player.GetComponent<AlienPlayerController>();
        Host.SetAxis("Vertical", 1f);
        // Half a second forward must cover 3 to 3.6 units along z with no sideways drift and
        // switch to the walk pattern.
        Host.Run(0.5f);
        Assert.Equal(1f, VirtualInput.GetAxis(VirtualInput.Axis.Vertical));
        Assert.Equal(Pattern.Walk, c.pattern);
        Assert.InRange(game.player.transform.position.z, 3f, 3.6f);
        Assert.Equal(0f, game.player.transform.position.x, 3);
        Object[] forward = Host.played.ToArray();
        Host.SetAxis("Vertical", 0f);
        Host.SetAxis("Horizontal", 1f);
        Host.Run(0.5f);
        Assert.InRange(game.player.transform.rotation.eulerAngles.y, 55f, 61f);
        Host.SetAxis("Horizontal", 0f);
        Host.Run(0.1f);
        Assert.Equal(Pattern.Idle, c.pattern);
        Assert.Equal("idle", Host.played.Last().name);
        // Index 1 holds the walk clips; the Loop1 and Loop0 checks below likewise show index 1 as
        // walk and index 0 as idle.
        Assert.Contains(forward, p => c.animations[1].clips.Contains(p));
        AudioSource source = c.GetComponent<AudioSource>();
        for (int i = 0; i < 2; i++) {
            c.animations[i].sounds = new[] { Host.Asset<AudioClip>("Loop" + i, 1f) };
            c.animations[i].loopSound = true;
        }
        Host.SetAxis("Vertical", 1f);
        Host.Run(0.1f);
        Assert.Equal("Loop1", source.clip.name);
        Host.SetAxis("Vertical", 0f);
        Host.Run(0.5f);
        Assert.Equal(Pattern.Idle, c.pattern);
        Assert.True(source.clip.name == "Loop0" && source.isPlaying);
        c.animations = c.animations.Where(a => a.pattern != Pattern.Walk).ToArray();
        Host.SetAxis("Vertical", 1f);
        Host.Run(0.1f);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void KeyboardPressesStartAttackAndJumpOnEveryFrame() {
        GameState game = Play.StartGame(GameManager.MapType.FreePlay1);
        AlienPlayerController c = game.player.GetComponent<AlienPlayerController>();
        // Each press follows a two-second pause and must switch the pattern on the very frame it
        // lands.
        foreach ((string button, Pattern pattern) in new[] { ("Fire1", Pattern.Attack), ("Jump", Pattern.Jump) }) {
            for (int i = 0; i < 6; i++) {
                // 121 frames a round: each press lands on another of the 6 frame phases against the 0.02 s step
                Host.Run(2f);
                Host.Press(button);
                Host.Frame();
                Assert.Equal(pattern, c.pattern);
            }
        }
        // Taken after the last jump press, so the height check falls one jumpTime into that jump.
        float ground = c.transform.position.y;
        Host.Run(c.jumpTime);
        Assert.InRange(c.transform.position.y - ground, 0.5f, 2f);
        Host.Run(2f);
        Assert.Equal(Pattern.Idle, c.pattern);
        Assert.Equal(ground, c.transform.position.y, 0.01f);
        Assert.Equal(6, Count("attack"));
        Assert.Equal(6, Count("jump"));
        c.gameObject.SetActive(false);
        c.gameObject.SetActive(true);
        Host.Press("Jump");
        Host.Frame();
        Assert.Equal(Pattern.Jump, c.pattern);
        Host.Frame(); // releases Jump, which VirtualInput would otherwise carry into the next test
    }

    [Fact]
    public void ButtonsFireOncePerPressUnlessAutoFireAndLockedControlsBlockAttack() {
        GameState game = Play.StartGame(GameManager.MapType.FreePlay1);
        AlienPlayerController c = game.player.GetComponent<AlienPlayerController>();
        game.controlsGroup.GetComponent<KeyboardController>().enabled = false;
        JoystickAndButtonController pad = Pad(game.giraffeControls);
        int fires = 0;
        game.player.onFire += () => fires++;
        pad.fireButton.state = UIButtonColor.State.Pressed;
        // A held fire button starts one attack, and holding it another second still fires only
        // once.
        Host.Run(0.1f);
        Assert.Equal(Pattern.Attack, c.pattern);
        Assert.Equal(1, Count("attack"));
        Host.Run(1f);
        Assert.Equal(1, fires);
        // With auto fire the held button must fire 25 to 35 times in half a second.
        game.player.isAutoFire = true;
        Host.Run(0.5f);
        Assert.InRange(fires, 25, 35);
        game.player.isAutoFire = false;
        pad.fireButton.state = UIButtonColor.State.Normal;
        Host.Run(1f);
        pad.jumpButton.state = UIButtonColor.State.Pressed;
        Host.Run(0.1f);
        Assert.Equal(Pattern.Jump, c.pattern);
        pad.jumpButton.state = UIButtonColor.State.Normal;
        Host.Run(2f);
        // Locked controls still let the press fire once, but the attack pattern must not start, so
        // the player stays idle.
        GameRoot.Game.LockControls();
        fires = 0;
        pad.fireButton.state = UIButtonColor.State.Pressed;
        Host.Run(0.1f);
        Assert.Equal(1, fires);
        Assert.Equal(Pattern.Idle, c.pattern);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void DamageAndHealKeepHealthInRangeWithHitAndHealSounds() {
        GameState game = Play.StartGame(GameManager.MapType.FreePlay1);
        Player p = game.player;
        // Health starts at 100, so a 30-point hit leaves 70 and plays the hit animation followed
        // by WhenHit.
        p.ApplyDamage(30);
        Assert.Equal(70, p.health);
        Assert.Equal(Pattern.Hit, p.GetComponent<AlienPlayerController>().pattern);
        Assert.Equal(new[] { "hit", "WhenHit" }, Host.played.TakeLast(2).Select(o => o.name));
        // 70 - 65 leaves 5 and plays LowHealth; the next 50-point hit is clamped at 0, not
        // negative.
        p.ApplyDamage(65);
        Assert.Equal("LowHealth", Host.played.Last().name);
        p.ApplyDamage(50);
        Assert.Equal(0, p.health);
        // Heal with no argument gives 10 from 0, and Heal(500) is capped at 100.
        p.Heal();
        Assert.Equal(10, p.health);
        Assert.Equal("Powerup", Host.played.Last().name);
        p.Heal(500);
        Assert.Equal(100, p.health);
        Assert.Equal(1, Count("WhenHit"));
    }

    [Fact]
    public void PlayerSpeaksAtMissionStartOnNextOrdersAndEvery15SecondsIdle() {
        Play.StartGame(GameManager.MapType.Map2);
        Assert.Equal(1, Count("ReadyMission"));
        Host.SetAxis("Vertical", 1f);
        while (GameRoot.Game.currentMission.tasks[0].progress < 2) Host.Frame();
        Host.SetAxis("Vertical", 0f);
        Host.Run(2.45f);
        Assert.Equal(0, Count("OrdersReceived"));
        Host.Run(0.1f);
        Assert.Equal(1, Count("OrdersReceived"));
        // The idle line counts from when movement stopped: at 2.55 + 12.3 = 14.85 s none has
        // played, and by 30.15 s two have, near 15 and 30 s.
        Host.Run(12.3f);
        Assert.Equal(0, Count("Idle15"));
        Host.Run(15.3f);
        Assert.Equal(2, Count("Idle15"));
        Assert.Empty(Host.errors);
    }
}
