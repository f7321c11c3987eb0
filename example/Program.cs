// Does Unity's part: creates the script, calls Start once and Update every frame, about 60 a second.
using System;
using System.Reflection;
using System.Threading;

var rover = new Communicator();
var flags = BindingFlags.NonPublic | BindingFlags.Instance;
// Start and Update are private, so only a NonPublic lookup finds them.
typeof(Communicator).GetMethod("Start", flags).Invoke(rover, null);
var update = typeof(Communicator).GetMethod("Update", flags);
for (var frame = 1; ; frame++)
{
    update.Invoke(rover, null);
    if (frame % 60 == 0)
    {
        Console.WriteLine($"position {rover.transform.position}, rotation {rover.transform.eulerAngles}");
    }
    // Integer division gives 16 ms per frame.
    Thread.Sleep(1000 / 60);
}
