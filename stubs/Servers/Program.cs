// Starts the server replacement and serves until Ctrl+C.
using System;
using System.Threading;

namespace Servers
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            ServerHost.Start();
            Console.WriteLine($"serving {ServerHost.BackEnd}, {ServerHost.Mvpd} and {ServerHost.EBHelper}; stop with Ctrl+C");
            stop.Wait();
            ServerHost.Stop();
        }
    }
}
