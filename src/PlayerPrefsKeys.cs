/*
 * Holds a constant string key for the background music track.
 */
using System;

public class PlayerPrefsKeys
{
	//Audio keys
	public const String BG_MUSIC_TRACK_KEY = "bg_music_track";
}
