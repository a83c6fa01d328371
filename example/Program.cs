using System;

namespace Example
{
    /// <summary>
    /// Reads commands, one a line, and prints the screen after each: click NAME, hold SECONDS,
    /// wait SECONDS, drag AMOUNT, quit.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var host = new Host(Console.Out);
            host.Start();
            Console.Out.Write(host.Show());
            for (var line = Console.ReadLine(); line != null && host.Run(line); line = Console.ReadLine())
            {
                Console.Out.Write(host.Show());
            }
        }
    }
}
