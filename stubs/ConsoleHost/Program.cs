// The console host's entry: starts the phone, then takes one command a line from stdin and prints the screen after
// each, until `quit` or the end of the input. Device switches (offline, online, photo, location, facebook) given
// before any other command are set before the app starts, as on a phone set up before the app is opened.
using System;
using System.Text.RegularExpressions;

namespace GaltaNia.Host
{
    static class Program
    {
        static void Main()
        {
            using var phone = new Phone();
            var line = Console.ReadLine();
            for (; line != null && Regex.IsMatch(line, @"^\s*(offline|online|photo|location|facebook)\b"); line = Console.ReadLine())
            {
                Console.WriteLine("> " + line);
                phone.Run(line);
            }
            Console.WriteLine(phone.Start());
            for (; line != null && line.Trim() != "quit"; line = Console.ReadLine())
            {
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                Console.WriteLine(phone.Run(line));
            }
        }
    }
}
