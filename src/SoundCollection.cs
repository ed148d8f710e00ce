/*
 * Keeps the game's audio clips, assigned as fields on one component, and plays them through a
 * single AudioSource by integer id. Awake builds soundsList from the clip fields, takes the
 * AudioSource on the same GameObject and stores itself in the static Instance. The static helpers
 * go through Instance, so they work only after that Awake has run. Music replaces the source's
 * clip and plays it, while sounds use PlayOneShot on the same source and so overlap the music.
 * Music obeys Main.user.MusicSettings, and sounds obey SoundSettings.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundCollection : MonoBehaviour
{
	public AudioClip menu_music;

	public AudioClip ingame_music1;
    
	public AudioClip sound_switch;

	public AudioClip sound_window_close;

	public AudioClip sound_window_open;

	public AudioClip sound_buy;

	public AudioClip sound_check_button;

	public AudioClip sound_click_button;

	public AudioClip sound_level_complete;

	public AudioClip sound_level_complete_1star;

	public AudioClip sound_level_complete_2star;

	public AudioClip sound_level_complete_3star;

	public AudioClip sound_level_failed;

	public AudioClip sound_star_reached;

	public AudioClip sound_click_spin;

	public AudioClip sound_rotate_spin;

	public AudioClip sound_get_prize;

	public AudioClip sound_add_ball;

	public AudioClip sound_arcana_applied;

	public AudioClip sound_ball_fire;

    public AudioClip sound_infoBarrier1;
    public AudioClip sound_infoBarrier2;
    public AudioClip sound_infoBarrier3;
    public AudioClip sound_infoBarrier4;
    public AudioClip sound_infoBarrier5;
	public AudioClip sound_infoBarrier6;

	public AudioClip sound_balls_fail;

	public AudioClip sound_bee_appeared;

	public AudioClip sound_bee_desaper;

	public AudioClip sound_bomb_activ;

	public AudioClip sound_bomb_exp;

	public AudioClip sound_bubble_fire;

	public AudioClip sound_hit_barrier;

    public AudioClip sound_hit_bee1;
    public AudioClip sound_hit_bee2;
    public AudioClip sound_hit_bee3;
    public AudioClip sound_hit_bee4;
    public AudioClip sound_hit_bee5;
	public AudioClip sound_hit_bee6;

	public AudioClip sound_bubble_infected;

	public AudioClip sound_bubble_delete;

	public AudioClip sound_buy_special;

	public AudioClip sound_change_ball;

	public AudioClip sound_death_activ;

	public AudioClip sound_emotion_happie;

	public AudioClip sound_emotion_sadnes;

	public AudioClip sound_firebubble_start;

	public AudioClip sound_light_activ;

	public AudioClip sound_light_applied;

	public AudioClip sound_specail_activ;

	public AudioClip sound_wish_activated;

	public AudioClip sound_wish_applied;

	public AudioClip sound_Greeting_1;

    public AudioClip sound_Greeting_2;

    public AudioClip sound_Greeting_3;

	public AudioClip sound_clear_top;

    public AudioClip sound_drop_balls;

    public AudioClip sound_buy_wish;

    public AudioClip sound_buy_spec_wish;

	public AudioClip sound_lock;

	public AudioClip sound_mystic;

	public AudioClip sound_open_chest;

	public AudioClip sound_firework;

	public AudioClip sound_offer_open;

	/// <summary>
	/// Maps SoundEffects values, cast to int, to clips; it stays null until Awake fills it.
	/// </summary>
	public Dictionary<int, AudioClip> soundsList;

	public AudioSource audioSource;

	/// <summary>
	/// Set by the most recent Awake, so a second component would replace the first here.
	/// </summary>
	public static SoundCollection Instance;

	/// <summary>
	/// The id of the music last requested, SoundEffects.MENU_MUSIC at first.
	/// </summary>
	public static int lastMusic = (int)SoundEffects.MENU_MUSIC;

	private void Awake()
	{
		// Keys run from 1 to 64 with no gaps, but not in field order: 10 is sound_level_failed,
		// and the spin and prize clips take 59–61. Each SoundEffects value played must be one of
		// these keys, or the lookup throws KeyNotFoundException. An unassigned field puts a null
		// clip under its key.
		this.soundsList = new Dictionary<int, AudioClip>
		{
			{
				1,
				this.menu_music
			},
			{
				2,
				this.ingame_music1
			},
			{
				3,
				this.sound_switch
			},
			{
				4,
				this.sound_window_close
			},
			{
				5,
				this.sound_window_open
			},
			{
				6,
				this.sound_buy
			},
			{
				7,
				this.sound_check_button
			},
			{
				8,
				this.sound_click_button
			},
			{
				9,
				this.sound_level_complete
			},
			{
				11,
				this.sound_level_complete_1star
			},
			{
				12,
				this.sound_level_complete_2star
			},
			{
				13,
				this.sound_level_complete_3star
			},
			{
				10,
				this.sound_level_failed
			},
			{
				14,
				this.sound_star_reached
			},
			{
				15,
				this.sound_add_ball
			},
			{
				16,
				this.sound_arcana_applied
			},
			{
				17,
				this.sound_ball_fire
			},
			{
				18,
				this.sound_infoBarrier1
			},
			{
				19,
				this.sound_infoBarrier2
			},
			{
				20,
				this.sound_infoBarrier3
			},
			{
				21,
				this.sound_infoBarrier4
			},
			{
				22,
				this.sound_infoBarrier5
			},
			{
				23,
				this.sound_infoBarrier6
			},
			{
				24,
				this.sound_balls_fail
			},
			{
				25,
				this.sound_bee_appeared
			},
			{
				26,
				this.sound_bee_desaper
			},
			{
				27,
				this.sound_bomb_activ
			},
			{
				28,
				this.sound_bomb_exp
			},
			{
				29,
				this.sound_bubble_fire
			},
			{
				30,
				this.sound_hit_barrier
			},
			{
				31,
				this.sound_hit_bee1
			},
			{
				32,
				this.sound_hit_bee2
			},
			{
				33,
				this.sound_hit_bee3
			},
			{
				34,
				this.sound_hit_bee4
			},
			{
				35,
				this.sound_hit_bee5
			},
			{
				36,
				this.sound_hit_bee6
			},
			{
				37,
				this.sound_bubble_infected
			},
			{
				38,
				this.sound_bubble_delete
			},
			{
				39,
				this.sound_buy_special
			},
			{
				40,
				this.sound_change_ball
			},
			{
				41,
				this.sound_death_activ
			},
			{
				42,
				this.sound_emotion_happie
			},
			{
				43,
				this.sound_emotion_sadnes
			},
			{
				44,
				this.sound_firebubble_start
			},
			{
				45,
				this.sound_light_activ
			},
			{
				46,
				this.sound_light_applied
			},
			{
				47,
				this.sound_specail_activ
			},
			{
				48,
				this.sound_wish_activated
			},
			{
				49,
				this.sound_wish_applied
			},
			{
				50,
				this.sound_Greeting_1
			},
			{
				51,
				this.sound_Greeting_2
			},
			{
				52,
				this.sound_Greeting_3
			},
			{
				53,
				this.sound_clear_top
			},
			{
				54,
				this.sound_drop_balls
			},
			{
				55,
				this.sound_buy_wish
			},
			{
				56,
				this.sound_buy_spec_wish
			},
			{
				57,
				this.sound_lock
			},
			{
				58,
				this.sound_mystic
			},
			{
				59,
				this.sound_click_spin
			},
			{
				60,
				this.sound_rotate_spin
			},
			{
				61,
				this.sound_get_prize
			},
			{
				62,
				this.sound_open_chest
			},
			{
				63,
				this.sound_firework
			},
			{
				64,
				this.sound_offer_open
			}
		};
		// Needs an AudioSource on the same GameObject; without one, audioSource holds no source
		// and every play call throws.
		this.audioSource = base.GetComponent<AudioSource>();
		SoundCollection.Instance = this;
	}

	/// <summary>
	/// Static entry that forwards to Instance, so it throws if no SoundCollection has run Awake.
	/// </summary>
	internal static void PlayMusic(SoundEffects musicName)
	{
		SoundCollection.Instance.PlayLoopMusic(musicName);
	}

	internal void PlayLoopMusic(SoundEffects musicName)
	{
		// Recorded before the setting check, so the requested music is remembered even while music
		// is off.
		SoundCollection.lastMusic = (int)(musicName);
		if (Main.user.MusicSettings)
		{
			// Play then starts the new clip from its beginning, replacing any music playing on
			// this source.
			this.audioSource.clip = this.soundsList[(int)(musicName)];
			this.audioSource.Play();
		}
	}

	/// <summary>
	/// Stops the shared source without checking settings and leaves lastMusic unchanged.
	/// </summary>
	public static void StopMusic()
	{
		SoundCollection.Instance.audioSource.Stop();
	}

	/// <summary>
	/// The SoundSettings check lives here; calling PlayOneShot directly skips it.
	/// </summary>
	public static void PlaySound(SoundEffects soundName)
	{
		if (Main.user.SoundSettings)
		{
			SoundCollection.Instance.PlayOneShot(soundName);
		}
	}

	/// <summary>
	/// One-shots share the music's AudioSource, so that source's volume applies to them too.
	/// </summary>
	public void PlayOneShot(SoundEffects soundName)
	{
		this.audioSource.PlayOneShot(this.soundsList[(int)(soundName)]);
	}

	private void Update()
	{
	}
}
