// Stand-in for the Burn engine's setup program, the bundle's executable: it takes Burn's switches, starts
// the bootstrapper application and ends with the exit code the application quits with.
using System;
using System.Runtime.InteropServices;

namespace BurnSetup
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			// Burn ends the process at once when the application quits, even while the application's window is
			// still open; the runtime's shutdown would race that window's message loop. The engine log and the
			// bundle's registration are written and closed before Quit.
			new Burn(args, _exit).Start().Join();
			return 0;
		}

		[DllImport("libc")]
		private static extern void _exit(int status);
	}
}
