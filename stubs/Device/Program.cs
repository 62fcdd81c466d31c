// The program's start: the phone launches the app, shows its screen, and then runs one command a
// line from stdin (see Phone.Run), showing the screen after each, until "quit" or end of input.
using System;

namespace GalteVio.Device
{
    static class Program
    {
        static void Main()
        {
            var phone = new Phone();
            phone.Start();
            Console.WriteLine(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                if (line.Trim().Length > 0) Console.WriteLine(phone.Run(line));
        }
    }
}
