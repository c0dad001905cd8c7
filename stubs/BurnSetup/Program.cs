// Stand-in for the Burn engine's setup program, the bundle's executable: it takes Burn's switches, starts
// the bootstrapper application and ends with the exit code the application quits with.
using System;

namespace BurnSetup
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			new Burn(args, Environment.Exit).Start().Join();
			return 0;
		}
	}
}
