using UnityEngine;

/// <summary>
/// Counts angry mobs and plays one warning once their number passes the threshold.
/// </summary>
public class CityAnger : MonoBehaviour
{
		public int angryMobsNeededForWarning = 6;
		int totalAngry = 0;
		private SoundManager soundMngr; // needed from access to critical car message
		private bool warningHasPlayed = false;

		void Start ()
		{
				soundMngr = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();
		}

		public void AddAngryMob ()
		{
				totalAngry ++;
				if (totalAngry > angryMobsNeededForWarning && !warningHasPlayed) {
						// Stays false if the sound manager declines to play, so the next mob
						// retries.
						warningHasPlayed = soundMngr.PlayAngryCarsWarning();
				}
		}
		
		public void AngryMobAppeased () {
				totalAngry--;
				// sets warning that it has played to false, when another mob (or more than one mobs are gone)
				if(totalAngry < angryMobsNeededForWarning - 1) {
					warningHasPlayed = false;
				}
		}
}
