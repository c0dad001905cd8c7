// Stand-in for the wyDay.TurboActivate licence library, with only the members the setup wizard calls.
// No activation exists here, so every check refuses: the product is never genuine, no key is accepted
// and none is stored.
using System;

namespace wyDay.TurboActivate
{
	public enum IsGenuineResult
	{
		Genuine,
		NotGenuine,
	}

	public static class TurboActivate
	{
		public enum TA_Flags
		{
			TA_USER = 1,
		}

		/// <summary>The product version the checks are made for.</summary>
		public static string VersionGUID { get; set; }

		/// <summary>Whether the product is activated and still genuine; it never is here.</summary>
		public static IsGenuineResult IsGenuine(uint daysBetweenChecks, uint graceDaysOnInetErr, bool skipOffline, bool offlineShowInetErr)
		{
			return IsGenuineResult.NotGenuine;
		}

		/// <summary>Checks a product key and saves it when valid; no key is valid here.</summary>
		public static bool CheckAndSavePKey(string productKey, TA_Flags flags)
		{
			return false;
		}

		/// <summary>The saved product key; none is ever saved here.</summary>
		public static string GetPKey()
		{
			throw new InvalidOperationException("No product key has been saved.");
		}
	}
}
