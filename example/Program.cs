// Starts the game: builds its scene, runs the first frame, then one command a line from standard input.
using System;
using System.Globalization;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
var scene = new GameScene();
scene.Frames(1);
Console.WriteLine($"Game loaded. Commands: {GameScene.Commands}");
string line;
while ((line = Console.ReadLine()) != null) {
    string answer = scene.Run(line);
    if (answer.Length > 0)
        Console.WriteLine(answer);
}
