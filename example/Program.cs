// The start: builds the scene, then reads typed commands, one a line, runs frames and prints the state.
using System;
using System.Globalization;
using UnityEngine;

// Sets the invariant culture so numbers parse and print with a dot, builds the world, then matches
// each line, split on spaces, against four commands. Move, mouse and press only change the Input
// stub, so they take effect at the next run. Run N steps N frames, prints World.State, and ends
// the program once Application.Quit has been called.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
var world = World.Build();
for (string line; (line = Console.ReadLine()) != null;)
{
    switch (line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
    {
        case ["move", var x, var y] when float.TryParse(x, out var h) && float.TryParse(y, out var v):
            Input.axes["Horizontal"] = h;
            Input.axes["Vertical"] = v;
            break;
        case ["mouse", var x, var y] when float.TryParse(x, out var h) && float.TryParse(y, out var v):
            Input.mousePosition = new Vector3(h, v, 0);
            break;
        // IsDefined rejects numeric text such as "7", which Enum.TryParse would still turn into a
        // KeyCode.
        case ["press", var key] when Enum.TryParse(key, out KeyCode code) && Enum.IsDefined(code):
            Input.Press(code);
            break;
        case ["run", var n] when int.TryParse(n, out var frames):
            for (var i = 0; i < frames; i++) Scene.Step();
            Console.WriteLine(world.State());
            if (Application.quitRequested)
            {
                Console.WriteLine("quit");
                return;
            }
            break;
        default:
            Console.WriteLine("usage: move X Y | mouse X Y | press Space|R|Mouse0|Escape | run N");
            break;
    }
}
