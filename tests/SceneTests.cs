/*
 * Tests scene 119 against its own frame loop, with no real time involved. Each test seeds the
 * logic's random source, builds and starts the scene, and then advances it in fixed frames. The
 * assertions read model transforms, motion state, the two texts and the two sounds. Run adds whole
 * frames while the total is below the time asked for, so Run(0.2) steps 7 frames, which is 0.21875
 * s, and Run(2) steps exactly 64.
 */
using System;
using System.Linq;
using System.Numerics;
using Unity.Netcode;
using UnityEngine;
using Varwin;
using Varwin.Core.Behaviours;
using Varwin.Public;
using Varwin.Types;
using Varwin.Types.VSphere_ce27bcadc19c431382373f844725cc50;
using Xunit;

// Each test builds scene 119 as the start does and steps its frame loop, 32 frames a second, on the loop's own clock.
public class SceneTests
{
    const double Frame = 1.0 / 32;
    /// <summary>
    /// The loss message that text 137 must show.
    /// </summary>
    const string Lost = "ты проиграл!";
    readonly Scene scene;

    public SceneTests()
    {
        // The field is thread-static and every frame runs on the test's thread, so seed 3 makes
        // the logic's random picks repeat from run to run.
        VList.Random = new System.Random(3);
        scene = new Scene();
        scene.Start();
    }

    void Step() => scene.Loop.Step(Frame);

    void Run(double seconds)
    {
        for (var time = 0.0; time < seconds; time += Frame)
            Step();
    }

    UnityEngine.Transform Of(int id) => scene.Model(id).GameObject.transform;

    bool Moving(int id) => scene.Model(id).GetBehaviour<MotionBehaviour>().IsMovingNow();

    TextWrapper Text(int id) => scene.Collection.Get(id);

    SoundWrapper Sound(int id) => scene.Collection.Get(id);

    // Steps one frame and checks that the model walked at most speed 3, facing the way it went on a full step.
    float WalkOneFrame(int id)
    {
        var before = Of(id).position;
        var yaw = Of(id).eulerAngles.Y;
        Step();
        var moved = Of(id).position - before;
        Assert.True(Moving(id));
        // A full step at speed 3 is 3/32 = 0.09375; the 1e-4 margin absorbs float rounding.
        Assert.InRange(moved.Length(), 0, 3 * Frame + 1e-4);
        // Only a full step is checked for facing, because a shorter one means the move jumped onto
        // its target. The yaw read before the step must match the direction moved.
        if (moved.Length() > 3 * Frame - 1e-4)
            Assert.Equal(MathF.Atan2(moved.X, moved.Z) * 180 / MathF.PI, yaw, 0.1f);
        return moved.Length();
    }

    void StartTheRound()
    {
        Run(2);
        scene.Use(88);
    }

    [Fact]
    public void WrapsTheSceneVSphere()
    {
        var sphere = (VSphereWrapper) scene.Collection.Get(88);
        Assert.Same(sphere.GameObject.GetComponent<VarwinObjectDescriptor>(), sphere.VarwinObjectDescriptor);
        Assert.False(sphere.VarwinObject_0.gameObject.activeSelf);
        Assert.Same(sphere.GameObject.GetComponent<NetworkObject>(), sphere.NetworkObject_0);
        Assert.NotNull(sphere.NetworkObject_0);
    }

    [Fact]
    public void VSphereNetworkObjectIsNullWithoutItsEntryAndACastErrorWithAnotherComponent()
    {
        var gameObject = scene.Create(Vector3.Zero);
        var descriptor = gameObject.GetComponent<VarwinObjectDescriptor>();
        descriptor.Components.Add(new ComponentReference { Name = "Other", Component = gameObject.AddComponent<NetworkObject>() });
        Assert.Null(new VSphereWrapper(gameObject).NetworkObject_0);
        descriptor.Components.Add(new ComponentReference { Name = "NetworkObject_0", Component = gameObject.AddComponent<VarwinObject>() });
        Assert.Throws<InvalidCastException>(() => new VSphereWrapper(gameObject));
    }

    [Fact]
    public void SetUpTurnsTheModelsOneAfterAnotherThenMovesThemOneAtATime()
    {
        var starts = Scene.Models.Select(id => Of(id).position).ToArray();
        var points = Enumerable.Range(150, 6).Select(id => Of(id).position).ToArray();
        bool AtStart(int index) => Of(Scene.Models[index]).position == starts[index];
        Run(0.2);
        // After 7 frames only the first model has started to tip; the second has not yet begun.
        Assert.InRange(Of(84).eulerAngles.X, 1, 29);
        Assert.Equal(0, Of(90).eulerAngles.X);
        Run(1.05);
        Assert.InRange(Of(96).eulerAngles.X, 1, 29);
        // No model leaves its start while the turns are still running.
        Assert.True(Enumerable.Range(0, 5).All(AtStart));
        Run(0.2);
        Assert.False(AtStart(0));
        Assert.True(AtStart(4));
        Run(0.25);
        // Each model ends within 1 of one of the empty objects 150–155. These lie at x = -3, 0 or
        // 3 and z = 4 or 7; index 4, for example, is (0, 0, 7).
        Assert.All(Scene.Models, id => Assert.InRange(points.Min(point => Vector3.Distance(point, Of(id).position)), 0, 1));
    }

    [Fact]
    public void ModelsRockForEver()
    {
        Run(0.5);
        Assert.InRange(Of(84).eulerAngles.X, 31, 89);
        Run(20);
        var angles = Enumerable.Range(0, 64).Select(_ => { Step(); return Of(84).eulerAngles.X; }).ToArray();
        // 64 frames make 2 s, and the swing spans 60 degrees.
        Assert.Equal(60, angles.Max() - angles.Min(), 4);
        // Consecutive frames never show the same angle, so the rocking never pauses.
        Assert.DoesNotContain(angles.Zip(angles.Skip(1)), pair => pair.First == pair.Second);
    }

    [Fact]
    public void ModelsRoamAtSpeedThreeFacingTheirWay()
    {
        Run(2);
        var walked = Enumerable.Range(0, 320).Sum(_ => WalkOneFrame(84));
        // 320 frames make 10 s, or at most 30 units at 0.09375 per frame; more than 25 means the
        // model walked most of that time.
        Assert.True(walked > 25, $"walked {walked}");
    }

    [Fact]
    public void UsingTheStartObjectPlaysTheRoundMusicForTenSeconds()
    {
        StartTheRound();
        Assert.True(Sound(86).IsPlaying);
        // 317 frames make 9.90625 s, and 7 more take the total to 10.125 s, just past the ten
        // seconds.
        Run(9.9);
        Assert.True(Sound(86).IsPlaying);
        Run(0.2);
        Assert.False(Sound(86).IsPlaying);
    }

    [Fact]
    public void BeforeTheStartObjectIsUsedTheClockStaysAndNoModelStops()
    {
        Run(12);
        Assert.Equal("", Text(143).Text);
        Assert.All(Scene.Models, id => Assert.True(Moving(id)));
        Assert.Equal(0, Sound(87).Plays);
    }

    [Fact]
    public void TheClockCountsDownEverySecondAndTheRoundIsWonAtZero()
    {
        StartTheRound();
        Run(1);
        Assert.Equal("59", Text(143).Text);
        Run(1);
        Assert.Equal("58", Text(143).Text);
        Run(58);
        Assert.Equal("0", Text(143).Text);
        Assert.Equal("миссия выполнена!", Text(137).Text);
        Assert.Equal(new Color(0, 0.99F, 0.08F, 1), Text(137).Color);
        // The win text stays 98 s later and is gone after 1.5 s more.
        Run(98);
        Assert.Equal("миссия выполнена!", Text(137).Text);
        Assert.Equal("0", Text(143).Text);
        Run(1.5);
        Assert.Equal("", Text(137).Text);
    }

    [Fact]
    public void EveryFiveSecondsAPickedModelStopsSoundsAndTips()
    {
        StartTheRound();
        Run(3);
        var yaws = Scene.Models.ToDictionary(id => id, id => Of(id).eulerAngles.Y);
        Run(0.5);
        // Exactly one model has stopped by 3.5 s into the round, and sound 87 has played once.
        var stopped = Scene.Models.Single(id => !Moving(id));
        Assert.Equal(1, Sound(87).Plays);
        Assert.Equal(90, Of(stopped).eulerAngles.Z);
        Assert.Equal(yaws[stopped] + 90, Of(stopped).eulerAngles.Y, 0.01f);
        var position = Of(stopped).position;
        Run(4);
        Assert.False(Moving(stopped));
        // The stopped model keeps its place for 4 s.
        Assert.Equal(position, Of(stopped).position);
    }

    [Fact]
    public void WhenNoModelMovesThePlayerIsToldTheyLost()
    {
        StartTheRound();
        // Steps frame by frame until text 137 reads the loss message. The round started at loop
        // time 2 s and its clock runs 60 s, so a limit of 60 s on the loop fails the test before a
        // win could end the round.
        for (; Text(137).Text != Lost; Step())
        {
            Assert.True(scene.Loop.time < 60, "all models never stopped");
            Assert.Contains(Scene.Models, Moving);
        }
        Assert.DoesNotContain(Scene.Models, Moving);
        Run(1.5);
        Assert.Equal(Lost, Text(137).Text);
    }

    [Fact]
    public void UsingAStoppedModelSetsItWalkingAgain()
    {
        StartTheRound();
        Run(3.5);
        var stopped = Scene.Models.Single(id => !Moving(id));
        scene.Use(stopped);
        // 128 frames make 4 s of walking, each frame checked. Sound 87 still shows a single start
        // after that.
        Enumerable.Range(0, 128).ToList().ForEach(_ => WalkOneFrame(stopped));
        Assert.Equal(1, Sound(87).Plays);
    }
}
