/*
 * Adds the amount from each scoreUpdate message to the score, and marks and prints the game as
 * cleared when gameCleared arrives.
 */
using UnityEngine;

public class commando : MonoBehaviour {

	public int score;
	public bool cleared;

	void scoreUpdate(int scoreInc) {
		score += scoreInc;
	}

	void gameCleared() {
		cleared = true;
		print ("Game cleared, score: " + score);
	}
}
