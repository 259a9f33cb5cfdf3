/*
 * Runs the shared Program instance with the command-line arguments, then disposes it, logging any
 * exception instead of letting it leave Main.
 */
using System;

namespace CSServiceProvider
{
    internal class Entry
    {
        private static void Main(string[] args)
        {
            Log.Info("Main");

            try
            {
                Program program = Program.Instance;
                program.Run(args);
                program.Dispose();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
    }
}
