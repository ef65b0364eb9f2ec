// The start: boots the game as the Unity player would and plays the commands typed on standard input.
// Options: --seed N (reproducible dealing), --screen WxH (default 1080x1920).
using System;
using UnityEngine;

int? seed = null;
int width = 1080, height = 1920;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--seed")
        seed = int.Parse(args[i + 1]);
    else if (args[i] == "--screen")
    {
        var size = args[i + 1].Split('x');
        width = int.Parse(size[0]);
        height = int.Parse(size[1]);
    }
}

Scenes.Boot(seed, width, height);
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        if (!Commands.Run(line))
            return;
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("usage: drop H V | click NAME | wait SECONDS | pause | resume | show | quit");
    }
}
Player.Broadcast("OnApplicationQuit");
