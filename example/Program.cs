// The start: builds the scene and runs it on typed commands, one a line, until quit or the end of input.
using System;

var game = Game.Build();
Console.WriteLine(Game.Usage);
string line;
while((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if(!game.Do(line))
        Console.WriteLine(Game.Usage);
    Console.WriteLine(game.Show());
}
