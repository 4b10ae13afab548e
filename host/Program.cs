using System;
using Host;
using StandIn;
using UnityEngine;

// The start: dotnet run --project host [scene], then one command a line on standard input.
Scenes.Setup();
string first = args.Length > 0 ? args[0] : "MainMenu";
Engine.Load(first);
Engine.Frame();
Console.WriteLine($"Started {first}. Type a command a line (show, press <name>, move x y, wait <seconds>, quit).");
string line;
while ((line = Console.ReadLine()) != null && Commands.Run(line)) { }
PlayerPrefs.Save();
