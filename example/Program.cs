// The start: builds the scene, shows the launch, then runs one command a line from standard input.
using System;
using System.Text;

Console.OutputEncoding = Encoding.UTF8;
using var scene = new Scene();
Console.Write(scene.Do(""));
string line;
while ((line = Console.ReadLine()) != null) {
	Console.WriteLine("$ " + line);
	Console.Write(scene.Do(line));
}
