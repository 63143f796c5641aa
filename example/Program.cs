/*
 * Runs scene 119 from the console. A background task reads one line at a time, and the main loop
 * polls it about every 20 ms. Each pass then advances the scene's frame loop, prints any text or
 * sound state that changed, and once per loop second reports every model. A line that is no number
 * or names no object prints a message, and the end of input (null) ends the program.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Varwin.Core.Behaviours;
using Varwin.Types;

// The start of scene 119: the frame loop runs in real time; each line typed is the id of an object to use.
var scene = new Scene();
scene.Start();
var shown = new Dictionary<int, string>();
var clock = Stopwatch.StartNew();
var nextReport = 1.0;
var line = Task.Run(Console.In.ReadLine);
while (true)
{
    if (line.IsCompleted)
    {
        if (line.Result == null)
            break;
        try
        {
            scene.Use(int.Parse(line.Result));
        }
        catch (Exception error) when (error is FormatException or KeyNotFoundException)
        {
            Console.WriteLine($"no object {line.Result.Trim()}");
        }
        // A new read starts only after the last line is handled, so at most one read is ever
        // pending.
        line = Task.Run(Console.In.ReadLine);
    }
    Thread.Sleep(20);
    // Steps by the stopwatch time minus the loop's own clock, so the loop keeps up with real time;
    // for example, with the loop at 1.00 s and the stopwatch at 1.02 s, the step is 0.02 s.
    scene.Loop.Step(clock.Elapsed.TotalSeconds - scene.Loop.time);
    Show(137, $"text 137: \"{((TextWrapper) scene.Collection.Get(137)).Text}\" in {((TextWrapper) scene.Collection.Get(137)).Color}");
    Show(143, $"text 143: \"{((TextWrapper) scene.Collection.Get(143)).Text}\"");
    foreach (var id in new[] { 86, 87 })
    {
        var sound = (SoundWrapper) scene.Collection.Get(id);
        Show(id, sound.IsPlaying ? $"sound {id} plays (start {sound.Plays})" : $"sound {id} stopped");
    }
    if (scene.Loop.time < nextReport)
        continue;
    // Moves forward one second per report, so after a stall longer than a second the next passes
    // each report until the loop time is reached.
    nextReport++;
    foreach (var id in Scene.Models)
    {
        var model = scene.Model(id).GameObject.transform;
        var state = scene.Model(id).GetBehaviour<MotionBehaviour>().IsMovingNow() ? "moving" : "stopped";
        Console.WriteLine($"model {id}: {state}, position {model.position:F1}, rotation {model.eulerAngles:F0}");
    }
}

void Show(int id, string text)
{
    // The first call for an id always prints, because the default null never equals a string.
    if (shown.GetValueOrDefault(id) != text)
        Console.WriteLine(shown[id] = text);
}
