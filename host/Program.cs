using System;
using BrainO.Device;

namespace BrainO.Host
{
    /// <summary>
    /// Starts the app on the stand-in phone, as MainActivity does on a phone, and runs its
    /// screen from typed commands until quit or the end of input.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Phone phone = Phone.Start(realTime: true);
            Console.WriteLine(phone.Screen.Render());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine(phone.Screen.Run(line));
                if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }

            phone.Quit();
        }
    }
}
