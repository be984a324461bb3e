/*
 * Loads scene 0 and runs console lines as commands until input ends.
 */
using System;
using UnityEngine;

Host.Builder = Scenes.Build;
Host.Load(0);
for (string line; (line = Console.ReadLine()) != null;)
{
    Game.Command(line);
}
