/*
 * Wraps Unity PlayerPrefs in static properties so each saved value is read and written through one
 * named key. Booleans are stored as the integers 1 and 0. Integer keys read as 0 when they are
 * absent, except BinNum, which reads as 5. FirstEnter is not stored itself but is derived from
 * TutorialIndex.
 */
using UnityEngine;

/// <summary>
/// A class to access PlayerPref variables
/// </summary>
public static class PlayerPrefsManager
{
    private const string KeyBinNum = "BinNum";
    private const string KeyTutorialIndex = "TuteIndex";
    private const string KeyHighScore = "HighScore";
    private const string KeySoundMuted = "SoundMuted";
    private const string KeyMusicMuted = "MusicMuted";
    private const string KeyVersion = "Version";
    private const string KeyRated = "Rated";
    private const string KeyNotificationInit = "NotificationInit";

    /// <summary>
    /// True while TutorialIndex is 0, which is also what a never-written key returns, so a fresh
    /// install counts as a first entry.
    /// </summary>
    public static bool FirstEnter => TutorialIndex == 0;

    #region Playerprefs getter

    //our score format: high scores
    public static int HighScore
    {
        get => PlayerPrefs.GetInt(KeyHighScore);
        set => PlayerPrefs.SetInt(KeyHighScore, value);
    }

    #endregion

    #region Playerprefs setter

    //the bins that the player still can use
    public static int BinNum
    {
        // A missing key yields 5, so a new player starts with five bins.
        get => PlayerPrefs.GetInt(KeyBinNum, 5);
        set => PlayerPrefs.SetInt(KeyBinNum, value);
    }

    //depicts the index of the tutorial block that is currently next
    public static int TutorialIndex
    {
        get => PlayerPrefs.GetInt(KeyTutorialIndex);
        set => PlayerPrefs.SetInt(KeyTutorialIndex, value);
    }

    public static bool SoundMuted
    {
        // Only a stored 1 reads as true, so a missing key or any other integer reads as false.
        get => PlayerPrefs.GetInt(KeySoundMuted) == 1;
        set => PlayerPrefs.SetInt(KeySoundMuted, value ? 1 : 0);
    }

    public static bool MusicMuted
    {
        get => PlayerPrefs.GetInt(KeyMusicMuted) == 1;
        set => PlayerPrefs.SetInt(KeyMusicMuted, value ? 1 : 0);
    }

    public static bool Rated
    {
        get => PlayerPrefs.GetInt(KeyRated) == 1;
        set => PlayerPrefs.SetInt(KeyRated, value ? 1 : 0);
    }

    public static string Version
    {
        get => PlayerPrefs.GetString(KeyVersion);
        set => PlayerPrefs.SetString(KeyVersion, value);
    }

    public static bool NotificationInit
    {
        get => PlayerPrefs.GetInt(KeyNotificationInit) == 1;
        set => PlayerPrefs.SetInt(KeyNotificationInit, value ? 1 : 0);
    }

    #endregion
}
