/*
 * Counts one round's events for the achievement checks: damage taken, hit streaks, and the
 * distinct fruits and power-ups used. The best streak is settled on each miss and again at round
 * end.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStatistics {
	
	
	
	public float playerDamage;
	
	public float defends;
	public float wipes;
	public float consecutiveCurrentStrikes;
	public float consecutiveBestStrikes;
	
	// UNIQUE
	public List<Fruit> aiFruitDamagedWith = new List<Fruit>();
	public List<PowerUp> uniquePowerUpsUsed = new List<PowerUp>();
	
	
	
	public void Complete() {
		StrikesCalculate();
	}
	
	void StrikesCalculate() {
		// Example: 3 hits, a miss, then 5 hits and Complete leave a best of 5.
		if( consecutiveCurrentStrikes > consecutiveBestStrikes )
			consecutiveBestStrikes = consecutiveCurrentStrikes;
		
		consecutiveCurrentStrikes = 0;
	}
	
	#region Events
	public void Event_AI_Hit( Fruit pFruit ) {
		// The lists hold each value once.
		if( !aiFruitDamagedWith.Contains( pFruit ) ) {
			aiFruitDamagedWith.Add( pFruit );
		}
		consecutiveCurrentStrikes++;
	}
	
	public void Event_Player_Hit( float pDamage ) {
		playerDamage += pDamage;
	}
	
	public void Event_Player_Miss() {
		StrikesCalculate();
	}
	
	public void Event_Player_PowerUp( PowerUp pPowerUp ) {
		if( !uniquePowerUpsUsed.Contains( pPowerUp ) ) {
			uniquePowerUpsUsed.Add( pPowerUp );
		}
	}
	#endregion
}
