/*
 * Declares read-only player statistics: session count and length, purchases, days since last play,
 * and session and spend percentiles.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
	public interface PlayerStats
	{
		float getAverageSessionLength();

		int getDaysSinceLastPlayed();

		int getNumberOfPurchases();

		int getNumberOfSessions();

		float getSessionPercentile();

		float getSpendPercentile();
	}
}
