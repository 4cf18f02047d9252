// The device program (stand-in of an Android phone): installs the app built beside it, starts it,
// and takes a person's commands, one a line, printing the screen after each.
using System;
using System.Reflection;
using AndroidHost;

var dataDir = args.Length == 2 && args[0] == "--data" ? args[1] : "device-data";
var phone = new Phone(dataDir, Assembly.Load("MonitorMobileG5Droid"));
Console.Write(phone.Start());
for (string line; !phone.Closed && (line = Console.ReadLine()) != null && line.Trim() != "quit";)
{
    Console.WriteLine($"> {line}");
    Console.Write(phone.Execute(line));
}
