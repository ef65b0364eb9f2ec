/*
 * Runs at startup: caps frame rate, keeps its object across scenes, sets up and signs in to Google
 * Play Games, adjusts stored preferences, then loads the game scene. Sign-in is asynchronous, so
 * loading does not wait for it.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitGame : MonoBehaviour
{
	private void Start()
	{
		Application.targetFrameRate = 60;
		DontDestroyOnLoad(gameObject);
		Input.multiTouchEnabled = false;
		InitGamePlayServices();
		PlayGamesPlatform.Instance.Authenticate(delegate(bool success)
		{
			if (success)
			{
				((PlayGamesPlatform)Social.Active).SetGravityForPopups(Gravity.BOTTOM);
				Debug.Log("Successfully login to gpgs.");
			}
			else
			{
				Debug.Log("Failed login to gpgs.");
			}
		});
		// A new app version clears the rated flag and stores the new version.
		if (PlayerPrefsManager.Version != Application.version)
		{
			PlayerPrefsManager.Rated = false;
			PlayerPrefsManager.Version = Application.version;
		}
		if (PlayerPrefs.HasKey("TuteIndex") && PlayerPrefsManager.TutorialIndex != 1)
		{
			PlayerPrefsManager.TutorialIndex = 1;
		}
		// Sets a default of 5 only on first run, keeping any stored value.
		if (!PlayerPrefs.HasKey("BinNum"))
		{
			PlayerPrefsManager.BinNum = 5;
		}
		SceneManager.LoadScene("GameScene");
	}

	private void InitGamePlayServices()
	{
		// Configuration and activation must happen before Authenticate, as Start orders them.
		PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder().RequestEmail().Build();
		PlayGamesPlatform.InitializeInstance(configuration);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
	}
}
