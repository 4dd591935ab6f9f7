/*
 * Exercises camera zoom, aircraft behaviour-tree tasks, vehicle scripts and several scene helpers.
 * Each test builds small object graphs in code and drives them with simulated clicks, held keys,
 * frame steps and waits from the GameTest base. It then asserts on the resulting transforms,
 * velocities, materials and active states. The helpers at the top create objects with a world pose
 * and optional parent, plus an inactive holder for objects that must start hidden. Some tests also
 * touch static state such as input keys, the campaign, or the mission Skipped flag.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TelveVan.BoundsBox;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Camera zoom, the aircraft AI tasks, the vehicle and scene helpers (shake and look are
// played in CombatTests).
public class CameraTests : GameTest
{
    /// <summary>
    /// Passes when the two points are within 0.01 world units; the failure message prints both
    /// vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);

    /// <summary>
    /// Maps an euler angle from 0..360 to -180..180 so tilts read naturally, e.g. 330 gives -30
    /// (exactly 180 stays 180).
    /// </summary>
    static float Signed(float angle) => angle > 180 ? angle - 360 : angle;

    /// <summary>
    /// The world y of the object's up axis: 1 when upright, -1 when upside down, e.g. a roll of 180
    /// gives -1.
    /// </summary>
    static float Up(GameObject go) => (go.transform.rotation * Vector3.up).y;

    /// <summary>
    /// The parent is set first, so position and euler are world values; under a parent at (5,0,0)
    /// with no rotation, position (1,0,0) ends as local (-4,0,0).
    /// </summary>
    static GameObject Make(string name, Vector3 position = default, Vector3 euler = default, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent == null ? null : parent.transform);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(euler);
        return go;
    }

    /// <summary>
    /// Puts the child at the world origin with identity world rotation, not at the parent's pose,
    /// because Make treats its defaults as world values.
    /// </summary>
    static GameObject Child(string name, GameObject parent) => Make(name, parent: parent);

    // Prefabs and hidden objects sit under an inactive holder.
    static GameObject Prefabs()
    {
        var holder = new GameObject("Prefabs");
        // Objects parented under this holder are inactive in the hierarchy while keeping their own
        // activeSelf.
        holder.SetActive(false);
        return holder;
    }

    // The player's camera rig with its zoom, and the HUD's zoom button.
    static GameCamera BuildZoom(CameraZoom.ZoomType type, out GameObject zoomButton, GameObject scope = null, GameObject visionBlock = null)
    {
        var rig = new GameObject("CameraRig");
        // Tagged MainCamera, the tag Unity's Camera.main looks for.
        Child("Main Camera", rig).AddComponent<Camera>().gameObject.tag = "MainCamera";
        var gameCamera = Build<GameCamera>(rig);
        Build<CameraZoom>(new GameObject("Zoom"), z =>
        {
            z.zoomtype = type;
            z.FOVValue = new List<float> { 40, 20 };
            z.YawValue = new List<Vector2> { new Vector2(-30, 30), new Vector2(-10, 10) };
            z.ZoomValue = new List<float> { 10, 20 };
            z.HeightValue = new List<float> { 4, 3 };
            z.xSensitivity = z.ySensitivity = 0.5f;
            z.useScope = scope != null;
            z.scope = scope;
            z.VisionBlock = visionBlock;
        });
        zoomButton = new GameObject("ZoomButton");
        // The button calls EventManager.ZoomInput rather than the zoom component, so clicks reach
        // the zoom through the event route.
        zoomButton.AddComponent<Button>().onClick.AddListener(EventManager.ZoomInput);
        return gameCamera;
    }

    [Fact]
    public void ZoomButtonStepsThroughTheLevelsAndWrapsBack()
    {
        var (scope, block) = (new GameObject("Scope"), new GameObject("VisionBlock"));
        GameCamera cam = BuildZoom(CameraZoom.ZoomType.Hybrid, out GameObject button, scope, block);

        EngineHost.Click(button);
        Wait(0.4f);
        // The first click gives level 1: its FOV, distance, height and yaw range, plus 0.5
        // horizontal speed from xSensitivity.
        Assert.Equal((40f, 10f, 4f, -30f, 30f, 0.5f), (cam.FieldOfView, cam.ZoomDistance, cam.height, cam.MinYawAngle, cam.MaxYawAngle, cam.HoriontalSpeed));
        // The camera's local offset is (0, height, distance) = (0,4,10).
        Near(new Vector3(0, 4, 10), cam.GetComponentInChildren<Camera>().transform.localPosition);
        Assert.True(scope.activeSelf && block.activeSelf);

        EngineHost.Click(button);
        Wait(0.4f);
        // The second click gives level 2's values.
        Assert.Equal((20f, 20f, 3f), (cam.FieldOfView, cam.ZoomDistance, cam.height));
        EngineHost.Click(button);
        Wait(0.4f);
        // A third click wraps past the last level to the unzoomed defaults. These are FOV 60,
        // distance 0, height 5, min yaw -180 and both speeds 1, with the scope and vision block
        // hidden again.
        Assert.Equal((60f, 0f, 5f, -180f, 1f, 1f, false, false), (cam.FieldOfView, cam.ZoomDistance, cam.height, cam.MinYawAngle, cam.HoriontalSpeed, cam.VerticalSpeed, scope.activeSelf, block.activeSelf));
    }

    [Fact]
    public void MissionEndFailOrSkipResetsTheZoomAndItsTiltOnce()
    {
        GameCamera cam = BuildZoom(CameraZoom.ZoomType.FieldOfView, out GameObject button);
        // Each of the five mission-ending events must reset the zoom in the same way.
        var resets = new System.Action[] { MissionEvents.MissionComplete, MissionEvents.MissionFail, MissionEvents.ExternalCompleteMission, MissionEvents.ExternalFailMission, MissionEvents.SkipMission };
        foreach (System.Action reset in resets)
        {
            // Two clicks reach level 2, where the expected tilt is -12.
            EngineHost.Click(button);
            EngineHost.Click(button);
            Wait(0.4f);
            Assert.Equal((20f, -12f), (cam.FieldOfView, cam.CurrentMovementRotation.x));
            // Each reset is fired twice; the check below expects the same result as one reset, FOV
            // 60 and tilt 0.
            reset();
            reset();
            Wait(0.4f);
            Assert.Equal((60f, 0f), (cam.FieldOfView, cam.CurrentMovementRotation.x));
        }
        // Clears the static flag so later tests start without it.
        MissionEvents.Skipped = false;

        // The level went back to 0 too, so the next tap zooms to the first level.
        EngineHost.Click(button);
        Wait(0.4f);
        // Compared to 2 decimal places.
        Assert.Equal(40f, cam.FieldOfView, 2);
    }

    [Fact]
    public void AircraftTasksTurnTowardTheTargetAndClimb()
    {
        // The tasks are wired by hand: their gameObject and transform fields are set and OnAwake
        // is called before any OnUpdate.
        var craft = new GameObject("Plane").AddComponent<AirCraftController>();
        // From the origin, (100,0,100) lies at a bearing of 45 degrees.
        var target = Make("Target", new Vector3(100, 0, 100));
        var turn = new TurnToTarget { gameObject = craft.gameObject, transform = craft.transform, Target = new SharedTransform { Value = target.transform } };
        var up = new TurnUp { gameObject = craft.gameObject, transform = craft.transform };
        turn.OnAwake();
        up.OnAwake();
        for (int i = 0; i < 60; i++)
        {
            // Turning reports Running on every one of the 60 frames.
            Assert.Equal(TaskStatus.Running, turn.OnUpdate());
            Step();
        }
        // After 60 frames the yaw has come to within 15 degrees of the 45 degree bearing.
        Assert.InRange(craft.transform.eulerAngles.y, 30f, 60f);
        Assert.InRange(Vector3.Angle(craft.transform.forward, target.transform.position - craft.transform.position), 0f, 12f);
        // TurnUp succeeds on its first update.
        Assert.Equal(TaskStatus.Success, up.OnUpdate());
        float height = craft.transform.position.y;
        Wait(1.5f);
        // A pitch of -30 (330 read through Signed) raises the nose, so the height checked next
        // must have grown.
        Assert.Equal(-30f, Signed(craft.transform.eulerAngles.x), 2);
        Assert.True(craft.transform.position.y > height);
        turn.Target.Value = null;
        // Without a target the turn task fails.
        Assert.Equal(TaskStatus.Failure, turn.OnUpdate());
    }

    [Fact]
    public void NitroBoostsWhileItsKeyIsHeldUpToTheTopSpeed()
    {
        // Yawed 90 degrees, so the car's forward is world +x.
        var car = Make("Car", euler: new Vector3(0, 90, 0));
        var body = car.AddComponent<Rigidbody>();
        var nitro = car.AddComponent<VehicleNitro>();
        Wait(0.5f);
        // Without the key there is no push.
        Near(Vector3.zero, body.velocity);
        Input.SetKey(KeyCode.N, true);
        Wait(1f);
        // Checked to 0 decimal places: after 1 s of held N, the x speed rounds to 10.
        Assert.Equal(10f, body.velocity.x, 0);
        Wait(10f);
        // Ten more seconds of boost leave the speed at the top speed, about 50.
        Assert.InRange(body.velocity.magnitude, 50f, 50.2f);
        // Impulse mode gives one push per press.
        Input.SetKey(KeyCode.N, false);
        nitro.mode = VehicleNitro.Mode.Impulse;
        body.velocity = Vector3.zero;
        Input.SetKey(KeyCode.N, true);
        Wait(0.5f);
        // One press in Impulse mode gives a single push of 10 along +x, not repeated pushes while
        // the key stays down.
        Near(new Vector3(10, 0, 0), body.velocity);
    }

    [Fact]
    public void SelfRightingRightsAStillFlippedVehicleUntilItDies()
    {
        // Rolled 180, so the car starts upside down.
        var car = Make("Car", euler: new Vector3(0, 30, 180));
        var body = car.AddComponent<Rigidbody>();
        car.AddComponent<EVP.VehicleController>().wheelData = new[] { new EVP.VehicleController.WheelData(), new EVP.VehicleController.WheelData() };
        var health = car.AddComponent<Health>();
        car.AddComponent<VehicleSelfRighting>();
        // Still flipped after 1.5 s; by 2.2 s it must be upright, not kinematic, and at height
        // 0.5.
        Wait(1.5f);
        Assert.True(Up(car) < -0.99f);
        Wait(0.7f);
        Assert.True(Up(car) > 0.99f && !body.isKinematic);
        Assert.Equal(0.5f, car.transform.position.y, 3);
        // After lethal damage, a flipped car stays flipped for 3 s.
        health.TakeDamage(1000);
        car.transform.rotation = Quaternion.Euler(0, 0, 180);
        Wait(3f);
        Assert.True(Up(car) < -0.99f);
    }

    [Fact]
    public void GunAndTurretTurnWithTheirKeysWithinTheLimits()
    {
        var gun = new GameObject("Gun").AddComponent<MoveGun>();
        var turret = new GameObject("Turret").AddComponent<MoveTurret>();
        Input.SetKey(KeyCode.W, true);
        Wait(1f);
        // One second of W moves the gun's curRotation to about -5.
        Assert.InRange(gun.curRotation, -5.3f, -5f);
        Input.SetKey(KeyCode.W, false);
        Input.SetKey(KeyCode.S, true);
        Wait(5f);
        // Holding S for 5 s ends just above 45, the top of the range.
        Assert.InRange(gun.curRotation, 45f, 45.3f);
        // The gun's local x angle is the negated curRotation.
        Assert.Equal(-gun.curRotation, Signed(gun.transform.localEulerAngles.x), 2);
        Input.SetKey(KeyCode.S, false);
        Input.SetKey(KeyCode.D, true);
        Wait(1f);
        // One second of D turns the turret to 30 degrees.
        Assert.Equal(30f, turret.transform.localEulerAngles.y, 1);
        Input.SetKey(KeyCode.A, true);
        Wait(1f);
        // With A and D both held the turret does not move.
        Assert.Equal(30f, turret.transform.localEulerAngles.y, 1);
        Input.SetKey(KeyCode.D, false);
        Wait(1f);
        // A alone brings the turret back to 0 within 1 s.
        Assert.Equal(0f, Signed(turret.transform.localEulerAngles.y), 1);
    }

    [Fact]
    public void WaterFollowsTheSpawnedPlayerAndTakesTheLightDirection()
    {
        Boot();
        // A pitch of 90 points the sun's forward straight down, (0,-1,0), which is the light
        // direction expected at the end.
        var sun = Make("Sun", euler: new Vector3(90, 0, 0));
        var material = new Material(null);
        var water = new GameObject("Water");
        var follow = water.AddComponent<WaterFallowSmooth>();
        Build<WaterLichtSource>(water, w => { w.LichtSource = sun.transform; w.WaterMaterial = material; });
        Make("PlayerSpawner", new Vector3(10, 5, 3)).AddComponent<PlayerSpawner>();
        Step();
        // The spawner's instance gets Unity's "(Clone)" suffix and becomes the water's Target.
        Assert.Equal("TankPlayer(Clone)", follow.Target.name);
        // The water takes the target's x and z but keeps y at 0: spawner (10,5,3) gives (10,0,3).
        Near(new Vector3(10, 0, 3), water.transform.position);
        follow.Target.position = new Vector3(20, 7, -4);
        Step();
        Near(new Vector3(20, 0, -4), water.transform.position);
        Vector4 light = material.GetVector("_WorldLightDir");
        Near(new Vector3(0, -1, 0), new Vector3(light.x, light.y, light.z));
    }

    [Fact]
    public void LookRotationObjectRotatorAndArrowMoveTheirObjects()
    {
        // The camera stands at (0,0,10), straight along +z from the sign.
        Make("Main Camera", new Vector3(0, 0, 10)).AddComponent<Camera>().gameObject.tag = "MainCamera";
        var sign = Make("Sign", euler: new Vector3(0, 90, 0));
        sign.AddComponent<LookRotation>();
        var spinner = Build<ObjectRotator>(new GameObject("Spinner"), r => r.speed = new Vector3(0, 2, 0));
        var idle = new GameObject("Idle").AddComponent<ObjectRotator>();
        idle.speed = new Vector3(0, 2, 0);
        spinner.target = spinner.transform;
        Step(10);
        // Ten steps turn the sign from facing +x to facing +z.
        Near(Vector3.forward, sign.transform.forward);
        // 2 degrees per step over 10 steps gives 20.
        Assert.Equal(20f, spinner.transform.eulerAngles.y, 2);
        // Only the spinner has a target; the idle rotator with the same speed does not turn.
        Assert.Equal(Quaternion.identity, idle.transform.rotation);
        var arrow = new GameObject("Arrow").AddComponent<AnimationArrow_Double>();
        Step();
        Wait(1f);
        // The arrow nears x = 30 after about 1 s and is back near 0 after another.
        Assert.InRange(arrow.transform.localPosition.x, 29.4f, 30f);
        Wait(1f);
        Assert.InRange(arrow.transform.localPosition.x, 0f, 0.6f);
    }

    [Fact]
    public void VariableMaterialsPickTheCampaignsMaterial()
    {
        var materials = new[] { new Material(null), new Material(null), new Material(null) };
        MeshRenderer Build()
        {
            var go = new GameObject("Terrain");
            var renderer = go.AddComponent<MeshRenderer>();
            Build<VariableMaterials>(go, v => { v.Materials = materials; v.Renderers = new Renderer[] { renderer }; });
            Step();
            return renderer;
        }
        // With no campaign set, the first material is used.
        Assert.Same(materials[0], Build().material);
        EngineHost.Reset("CampaignBulge");
        // After a reset into "CampaignBulge" the third material is used.
        Assert.Same(materials[2], Build().material);
        EventManager.SetCampain(2);
        // Campaign 2 picks the second material.
        Assert.Same(materials[1], Build().material);
    }

    [Fact]
    public void ProxiesLinkEnableAndVisibleEventsActOnTheirObject()
    {
        var proxy = new GameObject("Proxy");
        proxy.AddComponent<MeshRenderer>();
        proxy.AddComponent<MeshFilter>();
        proxy.AddComponent<BoxCollider>();
        proxy.AddComponent<Proxies>();
        var linked = Child("Linked", Prefabs());
        var link = new GameObject("Link");
        Build<LinkEnable>(link, l => l.TargetGameobject = linked);
        var seen = new List<bool>();
        var visible = Build<VisibleEvents>(new GameObject("Visible"), v => v.OnVisible = new VisibleEvent());
        visible.OnVisible.AddListener(seen.Add);
        Step();
        // Skipping the first component, only the BoxCollider is left: the renderer, filter and
        // Proxies itself are gone.
        Assert.Equal(new[] { "BoxCollider" }, Array.ConvertAll(proxy.GetComponents<Component>(), c => c.GetType().Name)[1..]);
        // The linked object turns on even though its holder is inactive.
        Assert.True(linked.activeSelf);
        link.SetActive(false);
        // Deactivating the link's object turns the linked object off too.
        Assert.False(linked.activeSelf);
        visible.gameObject.SendMessage("OnBecameVisible");
        visible.gameObject.SendMessage("OnBecameInvisible");
        // Visible then invisible report true then false, in that order.
        Assert.Equal(new[] { true, false }, seen);
    }

    [Fact]
    public void PageSequenceShowsOnePageAtATime()
    {
        var pages = new[] { new GameObject("P0"), new GameObject("P1"), new GameObject("P2") };
        var sequence = Build<UIPageSequence>(new GameObject("Tutorial"), s => s.Pages = pages);
        Func<bool[]> shown = () => Array.ConvertAll(pages, p => p.activeSelf);
        // Only the first page shows at the start.
        Assert.Equal(new[] { true, false, false }, shown());
        sequence.Next();
        Assert.Equal(new[] { false, true, false }, shown());
        sequence.SkipTo(0);
        // SkipTo an earlier page does nothing: page 1 stays shown.
        Assert.Equal(new[] { false, true, false }, shown());
        sequence.SkipTo(2);
        Assert.Equal(new[] { false, false, true }, shown());
        sequence.Next();
        sequence.Next();
        // Going past the last page hides every page.
        Assert.Equal(new[] { false, false, false }, shown());
    }

    [Fact]
    public void BoundsBoxContainsAndClampsPointsInItsTurnedBox()
    {
        // The Extents act as full sizes here: (2,4,6) gives half-sizes (1,2,3) around the centre
        // (10,0,0).
        var go = Make("Box", new Vector3(10, 0, 0));
        var box = go.AddComponent<BoundsBox>();
        box.Extents = new Vector3(2, 4, 6);

        Assert.True(box.PointInBox(new Vector3(10.5f, 1, 2)));
        // z = 3 lies on the box face and counts as outside.
        Assert.False(box.PointInBox(new Vector3(10, 0, 3)));
        // x is clamped to the face at 10 + 1 = 11.
        Near(new Vector3(11, 0, 0), box.ClosestPoint(new Vector3(15, 0, 0)));
        // Turning 90 degrees lays the box's z half-size of 3 along world x.
        go.transform.rotation = Quaternion.Euler(0, 90, 0);
        Assert.True(box.PointInBox(new Vector3(12.5f, 0, 0)));
        // Along world x the box now reaches 13.
        Near(new Vector3(13, 0, 0), box.ClosestPoint(new Vector3(15, 0, 0)));
    }
}
