using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

// The start: builds the scene, then runs frames at about 60 a second and reads commands from
// standard input between frames. The end of input, or quit, ends the program (OnApplicationQuit).
Scene.Load();
Console.WriteLine(Commands.Help);
var lines = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null) lines.Add(line);
    lines.CompleteAdding();
}) { IsBackground = true }.Start();

while (true)
{
    Simulator.Frame();
    if (lines.TryTake(out var command))
    {
        if (!Commands.Run(command, Console.Out)) break;
    }
    else if (lines.IsCompleted) break;
    Thread.Sleep(16);
}
Simulator.Quit();
