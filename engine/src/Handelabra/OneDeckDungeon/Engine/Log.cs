/*
 * Writes a warning line, prefixed "Warning: ", to standard error.
 */
using System;

namespace Handelabra.OneDeckDungeon.Engine
{
    public static class Log
    {
        public static void Warning(string message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }
    }
}
