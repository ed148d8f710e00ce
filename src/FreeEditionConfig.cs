/*
 * Static settings for the free edition; only COUNT_PRIZE runs code when it changes.
 */
using UnityEngine;

public class FreeEditionConfig {
	public static int COUNT_COINS 				= 2;
	public static int COUNT_ADD_MOVES			= 4;
	public static int COUNT_BANK_REVIEW			= 1;
	public static int COUNT_MOVIES_REVIEW 		= 1;
	public static int COUNT_BOOSTERS_REVIEW 	= 1;
	public static int COUNT_UNLOCK_REVIEW		= 3;
	public static int COUNT_LIVES_REVIEW 		= 1;
	public static float SHOW_PROGRESS 			= 0.65f;

	private static int _count_prize = 5;
	public static int COUNT_PRIZE	{
		get {
			return _count_prize;
		} set {
			// A set that lands exactly on 0 calls GameEvents.ChangePay, such as the fifth
			// decrement from 5; going below 0 does not trigger it again.
			_count_prize = value;
			if(_count_prize == 0){
				GameEvents.ChangePay ();
			}
		}
	}
}
