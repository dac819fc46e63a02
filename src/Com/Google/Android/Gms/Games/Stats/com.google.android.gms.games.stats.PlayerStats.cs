/*
 * Declares getters for a player's aggregate statistics: sessions, days since last play, purchases,
 * and spend and churn probabilities and percentiles.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface PlayerStats
	{
		float getAverageSessionLength ();
		float getChurnProbability ();
		int getDaysSinceLastPlayed ();
		int getNumberOfPurchases ();
		int getNumberOfSessions ();
		float getSessionPercentile ();
		float getSpendPercentile ();
		float getSpendProbability ();
		float getHighSpenderProbability ();
		float getTotalSpendNext28Days ();
	}
}
