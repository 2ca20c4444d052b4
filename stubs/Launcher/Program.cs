// The launcher's console: reads commands from standard input, prints the screen after start and after each one.
using System;

namespace Launcher
{
    public static class Program
    {
        public static void Main()
        {
            using (var phone = Phone.Start())
            {
                Console.Write(phone.Screen());
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim().Length == 0) continue;
                    Console.WriteLine("> " + line.Trim());
                    Console.Write(phone.Run(line));
                }
            }
        }
    }
}
