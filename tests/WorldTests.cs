/*
 * Covers the smaller world behaviours: scoring triggers, ragdolls, despawners, wake-on-touch
 * bodies, booster ramps, the bike, the goat camera, ambient creatures and objects, visibility
 * switches and the debug HUD. Most interactions come from moving Box colliders into or out of
 * contact and running physics briefly with Move. Set writes private fields by reflection where a
 * component exposes none, and results are read from Host.played, Host.All, transforms and
 * Rigidbody velocities, with Near comparing vectors.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldTests {
    /// <summary>
    /// Colliders are triggers unless told otherwise; body adds a kinematic Rigidbody, so trigger
    /// contacts between two boxes register while neither moves under physics.
    /// </summary>
    static GameObject Box(Vector3 p, bool trigger = true, string tag = "Untagged", bool body = true) {
        var go = new GameObject("Box") { tag = tag };
        go.transform.position = p;
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        if (body) go.AddComponent<Rigidbody>().isKinematic = true;
        return go;
    }

    static T New<T>() where T : Component => new GameObject().AddComponent<T>();
    /// <summary>
    /// Looks only among non-public instance fields; any other name yields a null FieldInfo and the
    /// call throws.
    /// </summary>
    static void Set(object o, string f, object v) => o.GetType().GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, v);
    static int Played(string clip) => Host.played.FindAll(c => c.name == clip).Count;
    static void Move(GameObject go, Vector3 p) { go.transform.position = p; Host.Run(0.05f); }
    /// <summary>
    /// Fails with the actual vector in the message when it lies d or more from the expected one.
    /// </summary>
    static void Near(Vector3 e, Vector3 a, float d = 0.01f) => Assert.True(Vector3.Distance(e, a) < d, a.ToString());

    [Fact]
    public void ScoringObjectScoresTaggedHitsWithOneEffectPerCooldown() {
        Play.StartGame(GameManager.MapType.FreePlay1);
        Vector3 far = Vector3.right * 20f, on = Vector3.up;
        // The scoring trigger has no body and counts only objects tagged Player, so the untagged
        // solid box beside it scores nothing.
        var a = Box(far, body: false);
        var s = a.AddComponent<ScoringObject>();
        s.useTagFilter = true;
        s.tagFilter = new[] { "Player" };
        s.hitEffect = Host.Prefab("Fx");
        Box(far, false);
        Host.Run(1f);
        Assert.Equal(0, GameRoot.Game.score);
        // Moves the trigger away and back onto the player, then returns how many Fx clones exist.
        int Hit() { Move(a, far); Move(a, on); return Host.All<Transform>().FindAll(t => t.name == "Fx(Clone)").Count; }
        Assert.Equal(1, Hit());
        // A second hit inside the cooldown plays its Hit sound but adds no effect; after one more
        // second the third hit adds one.
        Assert.Equal(1, Hit());
        Assert.Equal(2, Played("Hit"));
        Host.Run(1f);
        Assert.Equal(2, Hit());
        s.oneTimeActivation = true;
        Hit();
        // Both new triggers start on the player: one must deactivate itself and the other destroy
        // itself, bringing the score to 5.
        ScoringObject off = Box(on, body: false).AddComponent<ScoringObject>(), gone = Box(on, body: false).AddComponent<ScoringObject>();
        off.disableOnActivate = gone.destroyOnActivate = true;
        Host.Run(0.05f);
        Assert.True(!off.gameObject.activeSelf && gone == null && GameRoot.Game.score == 5);
    }

    [Fact]
    public void RagdollsReplaceOnTouchOrDeathThenTakeOnePushAndDespawnBehindTheCamera() {
        Play.StartGame(GameManager.MapType.FreePlay1);
        var prefab = Host.Prefab("Rag");
        // The prefab carries a Renderer, a Rigidbody and a ScoringObject; after both replacements
        // below the score must be 2.
        prefab.AddComponent<Renderer>(); prefab.AddComponent<Rigidbody>(); prefab.AddComponent<ScoringObject>();
        ReplaceByRagdoll Rag(Vector3 p) {
            var go = Box(p, body: false);
            go.AddComponent<DamageManager>();
            var r = go.AddComponent<ReplaceByRagdoll>();
            r.ragdoll = prefab;
            r.sourceRenderer = go.AddComponent<Renderer>();
            return r;
        }
        // push is the unit direction from the player to p: a touch at p launches the ragdoll along
        // it at 150, a kill sends it straight up at 150.
        Vector3 p = new Vector3(1f, 1f, 0f), push = (p - GameRoot.Player.position).normalized;
        ReplaceByRagdoll touched = Rag(p), killed = Rag(Vector3.forward * 10f);
        Host.Run(0.05f);
        killed.GetComponent<DamageManager>().Kill();
        Host.Frame();
        var rags = Host.All<Rigidbody>().FindAll(b => b.name == "Rag(Clone)");
        Assert.True(touched == null && killed == null && GameRoot.Game.score == 2);
        Near(push * 150f, rags[0].velocity);
        Near(Vector3.up * 150f, rags[1].velocity);
        // Starting three times as far out, the box is moved onto p, where the touch adds 50 upward
        // to the 150 push.
        var g = Box(p * 3f);
        g.AddComponent<RagdollInteraction>().despawnTimeout = 1f;
        Host.Run(0.2f);
        Move(g, p);
        Near(Vector3.up * 50f + push * 150f, g.GetComponent<Rigidbody>().velocity);
        // It outlives its 1 s timeout while in front of the camera and is destroyed once 30 units
        // behind.
        Host.Run(1.5f);
        Assert.True(g);
        Move(g, Vector3.back * 30f);
        Assert.True(g == null);
    }

    [Fact]
    public void TimedDespawnersRemoveOrDisableTheirObjectsOnTime() {
        Play.Reset();
        DespawnAfterTimeout after = null;
        DespawnOnIdle idle = null;
        DisableAfterTimeout off = null;
        Host.Build(() => {
            (after = New<DespawnAfterTimeout>()).despawnTimeout = 1f;
            (idle = New<DespawnOnIdle>()).despawnTimeout = 1f;
            (off = New<DisableAfterTimeout>()).timeout = 1f;
        });
        Host.Frame();
        // Moving the idle despawner restarts its idle clock, so it survives the first round's
        // check and is gone by the second.
        idle.transform.position = Vector3.one;
        // Each round checks just before and just after 1 s: the disabler switches off every time,
        // re-armed by re-enabling, while the timeout object is gone after the first round.
        for (int i = 0; i < 2; i++) {
            Host.Run(0.95f);
            Assert.True(off.gameObject.activeSelf && after == (i == 0));
            Host.Run(0.1f);
            Assert.True(!off.gameObject.activeSelf && !after && idle == (i == 0));
            Host.Run(0.2f);
            off.gameObject.SetActive(true);
        }
    }

    [Fact]
    public void TouchWakesBodiesForThePlayerOnlyAndRampsBoostBikes() {
        Play.Reset();
        var body = Box(Vector3.zero, false).AddComponent<WakeOnTouch>().GetComponent<Rigidbody>();
        body.useGravity = false;
        Animator animator = body.gameObject.AddComponent<Animator>();
        // An untagged touch leaves the body kinematic; only the Player-tagged one wakes it, with
        // gravity on and the Animator off.
        Box(Vector3.right, false);
        Host.Run(0.05f);
        Assert.True(body.isKinematic);
        Box(Vector3.left, false, "Player");
        Host.Run(0.05f);
        Assert.True(!body.isKinematic && body.useGravity && !animator.enabled);
        // a 100 N kick for one 0.02 s step, 45 degrees down: 1.41 m/s, and two steps of gravity
        Assert.InRange(body.velocity.y, -2f, -1.6f);
        // The ramp pushes the bike along its own forward, turned to +x by the 90 degree yaw,
        // giving 10 along x; the woken body moved against the ramp is not tagged Bike and gets no
        // z velocity.
        Box(Vector3.forward * 3f, body: false).AddComponent<BoosterRamp>().forceAmount = 10f;
        var bike = Box(Vector3.forward * 4f, false, "Bike").GetComponent<Rigidbody>();
        bike.rotation = Quaternion.Euler(0f, 90f, 0f);
        body.transform.position = Vector3.forward * 2f;
        Host.Run(0.05f);
        Near(Vector3.right * 10f, bike.velocity);
        Assert.Equal(0f, body.velocity.z);
    }

    [Fact]
    public void BikeMountsNearbyDrivesBrakesReversesAndParksOnGettingOff() {
        var state = Play.StartGame(GameManager.MapType.FreePlay1);
        var spawn = new Vector3(0f, 0.5f, 10f);
        var go = Box(spawn, false, "Bike", false);
        var body = go.AddComponent<Rigidbody>();
        var car = go.AddComponent<EVP.VehicleController>();
        var bike = go.AddComponent<BikeController>();
        // Both fields are private, so they are wired through Set.
        Set(bike, "carControl", car);
        Set(bike, "rigidbodyPause", go.AddComponent<EVP.RigidbodyPause>());
        bike.gameState = state;
        var rider = bike.giraffeOnBike = new GameObject();
        rider.SetActive(false);
        Host.Run(0.1f);
        Assert.True(body.isKinematic && !state.bikeControls.activeSelf);
        // At 1.5 units from the bike the player mounts: player hidden, bike controls and rider
        // shown, camera retargeted to the bike.
        GameRoot.Player.position = Vector3.forward * 8.5f;
        Host.Frame();
        var player = state.player.gameObject;
        Assert.True(!player.activeSelf && state.bikeControls.activeSelf && rider.activeSelf);
        Assert.Same(go.transform, state.goatCamera.target);
        void Hold(string button, int frames) { for (; frames > 0; frames--) { Host.Press(button); Host.Frame(); } }
        // 180 frames of Fire1 push the bike past 5 along z; one Jump frame applies full brake, and
        // 72 more drive it backwards.
        Hold("Fire1", 180);
        Assert.True(body.velocity.z > 5f, body.velocity.ToString());
        Hold("Jump", 1);
        Assert.Equal(1f, car.brakeInput);
        Hold("Jump", 72);
        Assert.True(body.velocity.z < 0f);
        // Getting off restores the player and camera, hides rider and controls and parks the bike
        // kinematic at its spawn point.
        state.GetOffBike();
        Assert.True(player.activeSelf && !rider.activeSelf && !state.bikeControls.activeSelf && body.isKinematic && state.goatCamera.target == player.transform);
        Near(spawn, go.transform.position);
    }

    [Fact]
    public void GoatCameraFollowsSmoothlyOrbitsOnDragEasesBackAndLocks() {
        Play.Reset();
        var t = new GameObject().transform;
        var cam = New<GoatCamera>();
        cam.target = t;
        cam.positionOffset = Vector3.back * 10f;
        cam.cameraTouchTurnRatio = new Vector2(900f, 0f);
        cam.transform.position = Vector3.back * 20f;
        // The first smoothed frame closes 0.5 of the 10-unit gap between z -20 and the offset
        // point at z -10.
        Host.Frame();
        Near(Vector3.back * 19.5f, cam.transform.position);
        cam.smoothCamera = false;
        // Drags from the low and high rows leave the camera behind the target; only the drag
        // starting at the middle row orbits it a quarter turn to -x.
        foreach (float y in new[] { 100f, 650f, 360f }) {
            Host.Mouse(new Vector3(640f, y, 0f)); Host.MouseButton(true); Host.Frame();
            Host.Mouse(new Vector3(512f, y, 0f)); Host.Frame();
            Near(y == 360f ? Vector3.left * 10f : Vector3.back * 10f, cam.transform.position);
        }
        // After release it eases back, partway after 0.05 s and fully behind the target a second
        // later.
        Host.MouseButton(false); Host.Run(0.05f);
        Assert.InRange(cam.transform.position.x, -9.9f, -1f);
        Host.Run(1f);
        Near(Vector3.back * 10f, cam.transform.position);
        // A locked camera stays put when its target moves.
        cam.Lock(); t.position = Vector3.right; Host.Frame();
        Near(Vector3.back * 10f, cam.transform.position);
    }

    [Fact]
    public void AmbientCreaturesPlayTheirSounds() {
        Play.Reset();
        var s = Box(Vector3.zero, false);
        // The bee, at frequency 1, plays once on build and once more within the next second; a
        // wave chance of 1 makes the dude wave.
        Host.Build(() => {
            var dude = New<Dude>();
            Set(dude, "controller", dude.gameObject.AddComponent<Animator>());
            Set(dude, "materials", new Material[0]);
            Set(dude, "sounds", new[] { Host.Asset<AudioClip>("Wave") });
            Set(dude, "waveChance", 1f);
            var bee = New<PlayerBeeMee>();
            bee.sounds = new[] { Host.Asset<AudioClip>("Bee") };
            bee.frequency = 1f;
            s.AddComponent<PlayerSound>().clips = new[] { Host.Asset<AudioClip>("Bump", 2f) };
        });
        Assert.Equal(1, Played("Bee"));
        // The untagged box touching the sound object plays nothing, and the Player box starts
        // three units away, out of contact.
        Box(Vector3.right, false);
        var p = Box(Vector3.left * 3f, false, "Player");
        Host.Run(0.05f);
        Assert.Equal(0, Played("Bump"));
        // Touching, leaving and touching again within the 2 s Bump clip plays it only once.
        Move(p, Vector3.left);
        Move(p, Vector3.left * 3f);
        Move(p, Vector3.left);
        Host.Run(0.9f);
        Assert.True(Played("Bump") == 1 && Played("Bee") == 2 && Played("Wave") > 0);
    }

    [Fact]
    public void AmbientObjectsTurnWalkFollowPathsAndPaint() {
        Play.Reset();
        var paint = Host.Asset<Material>("Paint");
        RandomizeMaterial Paint(int slot) {
            var r = New<RandomizeMaterial>();
            // Each renderer has two material slots: slot 1 gets painted, while slot 2 is past the
            // end and the object is deactivated.
            r.gameObject.AddComponent<Renderer>().materials = new Material[2];
            r.materials = new[] { paint };
            r.materialIndex = slot;
            return r;
        }
        RandomizeMaterial good = null, bad = null;
        Host.Build(() => { good = Paint(1); bad = Paint(2); });
        Assert.True(good.GetComponent<Renderer>().materials[1] == paint && !bad.gameObject.activeSelf);
        var rot = New<GameObjectRotator>();
        rot.speed = 90f;
        var spider = New<SpiderController>();
        spider.GetComponent<Rigidbody>().isKinematic = true;
        spider.walkPoints = new[] { Box(Vector3.forward * 5f, body: false).transform, Box(Vector3.back * 5f, body: false).transform };
        spider.turnSpeed = 3600f;
        var path = New<iTweenPathFollower>();
        path.pathRef = path.gameObject.AddComponent<iTweenPath>();
        path.pathRef.nodes.AddRange(new[] { Vector3.zero, new Vector3(3f, 4f, 0f), new Vector3(3f, 4f, 10f) });
        path.followType = iTweenPathFollower.FollowType.Speed;
        path.followSpeed = 5f;
        path.easing = iTween.EaseType.linear;
        Host.Run(0.6f);
        // After 0.6 s: 90 degrees a second gives 54 about z, the spider is about 3 units towards z
        // 5, and the follower is 3 of the 5 units along the first segment, so 3/5 of (3, 4, 0) =
        // (1.8, 2.4, 0).
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 0f, 54f), rot.transform.rotation) < 0.1f);
        Near(Vector3.forward * 3f, spider.transform.position, 0.1f);
        Near(new Vector3(1.8f, 2.4f, 0f), path.transform.position, 0.15f);
        Host.Run(1f);
        Assert.InRange(spider.transform.position.z, 1f, 4f);
        // A spider with a single walk point, and the first spider once its body is no longer
        // kinematic, must both be destroyed next frame without errors.
        var lone = New<SpiderController>();
        lone.GetComponent<Rigidbody>().isKinematic = true;
        lone.walkPoints = new[] { spider.walkPoints[0] };
        spider.GetComponent<Rigidbody>().isKinematic = false;
        Host.Frame();
        Assert.True(spider == null && lone == null && Host.errors.Count == 0);
    }

    [Fact]
    public void VisibilityFollowsPlatformAndVersion() {
        Play.Reset();
        PlatformSpecific android = null;
        // The Android-set object stays active while a default one is disabled; HideInFree disables
        // its object and HideInPro keeps it.
        Host.Build(() => (android = New<PlatformSpecific>()).platform = RuntimePlatform.Android);
        Assert.True(android.gameObject.activeSelf && !New<PlatformSpecific>().gameObject.activeSelf);
        Assert.True(!New<HideInFree>().gameObject.activeSelf && New<HideInPro>().gameObject.activeSelf);
    }

    [Fact]
    public void DebugHudShowsFilteredLinesAndFpsUnlessSilent() {
        Play.Reset();
        DebugHUD unlabelled = null;
        // A HUD without a UILabel deactivates itself, and logging afterwards raises no error.
        Host.Build(() => unlabelled = New<DebugHUD>());
        DebugHUD.Log("lost");
        Assert.True(Host.errors.Count == 0 && !unlabelled.gameObject.activeSelf);
        UILabel hud = null, quiet = null;
        Host.Build(() => {
            (hud = New<UILabel>()).gameObject.AddComponent<DebugHUD>().filterCategories = new[] { "Car", "FPS" };
            (quiet = New<UILabel>()).gameObject.AddComponent<DebugHUD>().silent = true;
        });
        // The uncategorised line is filtered out, leaving only the Car line after 0.3 s; by 0.6 s
        // a 60.00 FPS readout has been added.
        DebugHUD.Log("Car", "motor");
        DebugHUD.Log("hidden");
        Host.Run(0.3f);
        Assert.Equal("motor\n", hud.text);
        Host.Run(0.3f);
        Assert.Contains("60.00 FPS\n", hud.text);
        Assert.True(quiet == null);
        // Freezing time for 0.3 s and then resuming must bring the readout to between 10.00 and
        // 59.99 FPS.
        Time.timeScale = 0f;
        Host.Run(0.3f);
        Time.timeScale = 1f;
        Host.Run(0.45f);
        // the first readout after the pause averages its frames in as 0 FPS
        Assert.Matches(@"(^|\n)[1-5]\d\.\d\d FPS\n", hud.text);
    }
}
