// The start, in place of a phone's platform head: runs the app on the console device, one command
// a line from standard input; WATCHFLIX_API_URL points the app at the API stand-in.
using System;
using Watchflix.Device;

var device = new ConsoleDevice(Environment.GetEnvironmentVariable("WATCHFLIX_API_URL") ?? "http://127.0.0.1:5080");
Console.WriteLine(device.Start());
string line;
while (!device.Quit && (line = Console.ReadLine()) != null)
    Console.WriteLine(device.Run(line));
if (!device.Quit)
    device.Run("quit");
