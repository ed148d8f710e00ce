/*
 * Static shortcut to SoundCollection.PlaySound, so the user's sound setting still applies.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundControl : MonoBehaviour
{
	public static void playSound(SoundEffects soundName)
	{
		SoundCollection.PlaySound(soundName);
	}
}
