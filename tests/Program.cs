/*
 * Entry point of the test program, in place of the one xunit generates. Under Mono the runtime can
 * abort at shutdown while xunit's exit watchdog is still starting on a pool thread, which turns a
 * passing run into a crash; so the runner's exit code goes straight to the system once its output
 * is flushed.
 */
using System;
using System.Runtime.InteropServices;
using Xunit.Runner.InProc.SystemConsole;

namespace Tests
{
    static class Program
    {
        [DllImport("libc")]
        static extern void _exit(int status);

        static int Main(string[] args)
        {
            int result = ConsoleRunner.Run(args).GetAwaiter().GetResult();
            Console.Out.Flush();
            Console.Error.Flush();
            _exit(result);
            return result;
        }
    }
}
