// The start: plays the game from scene 0, reading button presses and waits from standard input and
// printing the screen after each.
using System;
using UnityEngine;

Game.Start();
Console.Write(Game.Screen());
for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
{
    if (line.Trim() == "")
        continue;
    Console.WriteLine("> " + line);
    try
    {
        Game.Run(line);
    }
    catch (Exception e)
    {
        Console.WriteLine("Error: " + e.Message);
    }
    Console.Write(Game.Screen());
}
