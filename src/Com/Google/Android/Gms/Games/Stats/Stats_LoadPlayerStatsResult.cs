/*
 * Declares a Result that also carries the loaded PlayerStats through getPlayerStats.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
	using Com.Google.Android.Gms.Common.Api;

	public interface Stats_LoadPlayerStatsResult : Result
	{
		PlayerStats getPlayerStats();
	}
}
