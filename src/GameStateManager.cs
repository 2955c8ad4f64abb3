/*
 * Keeps one persistent object that moves the game among the main menu, map, garage and station
 * scenes. Each public launcher uses the object tagged "Fade Screen" if one exists. That fader
 * reports back through ScreenFadeCompleted, which calls LaunchScene. Without a fader, LaunchScene
 * is called directly. LaunchScene records the new state and loads a scene by name, except for
 * play, which loads the selected station asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStateManager : MonoBehaviour, FadeScreenController.IScreenFadeCallback
{
    public static GameStateManager manager;
	public GameState gameState;

	public enum GameState
	{
		MAIN_MENU,
		MAP,
		GARAGE,
		PLAY_STATE
	}

    void Awake()
    {
        // The first instance survives scene loads. Copies that come with a reloaded scene are
        // destroyed.
        if (manager == null)
        {
            manager = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

	/// <summary>
	/// The state is stored before loading, so the next launcher can tell which scene the game is
	/// leaving.
	/// </summary>
	void LaunchScene(GameState state)
	{
		switch (state) 
		{
        	case GameState.MAIN_MENU:
				gameState = GameState.MAIN_MENU;
				SceneManager.LoadScene("MainMenu");
				break;

        	case GameState.MAP:
				gameState = GameState.MAP;
        	    SceneManager.LoadScene("Map");
        	    break;

        	case GameState.GARAGE:
				gameState = GameState.GARAGE;
        	    SceneManager.LoadScene("Garage");
        	    break;

            case GameState.PLAY_STATE:
				gameState = GameState.PLAY_STATE;
				PreparePlaySceneLoad ();
                break;
        }
	}

	public void LaunchGarageScene()
	{
		// gameState still holds PLAY_STATE here only when leaving gameplay. That case sets the
		// interstitial flag and switches to menu music.
		if (gameState == GameState.PLAY_STATE) 
		{
			InterstitialAdController.launchedGarageFromPlay = true;
			UISoundEffectController.instance.ChangeToMenuThemeSong ();
		}

		GameObject screenFader = GameObject.FindGameObjectWithTag ("Fade Screen");

		if (screenFader != null) 
		{
			screenFader.GetComponent<FadeScreenController> ().FadeBeforeLoadingScene (this, GameState.GARAGE);
		} 
		else 
		{
			LaunchScene (GameState.GARAGE);
		}
	}

	public void LaunchMapScene()
	{
		if (gameState == GameState.PLAY_STATE) 
		{
			InterstitialAdController.launchedMapFromPlay = true;
			UISoundEffectController.instance.ChangeToMenuThemeSong ();
		}

		GameObject screenFader = GameObject.FindGameObjectWithTag ("Fade Screen");

		if (screenFader != null) 
		{
			screenFader.GetComponent<FadeScreenController> ().FadeBeforeLoadingScene (this, GameState.MAP);
		} 
		else 
		{
			LaunchScene (GameState.MAP);
		}
	}

	public void LaunchMainMenuScene()
	{
		GameObject screenFader = GameObject.FindGameObjectWithTag ("Fade Screen");

		if (screenFader != null) 
		{
			screenFader.GetComponent<FadeScreenController> ().FadeBeforeLoadingScene (this, GameState.MAIN_MENU);
		} 
		else 
		{
			LaunchScene (GameState.MAIN_MENU);
		}
	}

	public void LaunchPlayScene()
	{
		GameObject screenFader = GameObject.FindGameObjectWithTag ("Fade Screen");

		if (screenFader != null) 
		{
			screenFader.GetComponent<FadeScreenController> ().FadeBeforeLoadingScene (this, GameState.PLAY_STATE);
		} 
		else 
		{
			LaunchScene (GameState.PLAY_STATE);
		}
	}

	public void RestartLevel()
	{
		// This is the same as LaunchPlayScene except that it marks the load as a mission restart
		// first.
		VehicleBooster.isRestartingMission = true;
		GameObject screenFader = GameObject.FindGameObjectWithTag ("Fade Screen");

		if (screenFader != null) 
		{
			screenFader.GetComponent<FadeScreenController> ().FadeBeforeLoadingScene (this, GameState.PLAY_STATE);
		} 
		else 
		{
			LaunchScene (GameState.PLAY_STATE);
		}
	}

	void PreparePlaySceneLoad()
	{
		// A station of -1 falls back to station 1.
		if (StationManager.SELECTED_STATION == -1) 
		{
			StationManager.SELECTED_STATION = 1;
		}

		UISoundEffectController.instance.ChangeToGameplayThemeSong ();
		StartCoroutine (LoadPlayScene ());
	}

	IEnumerator LoadPlayScene()
	{
		// For example, station 3 loads the scene "Station-3".
		AsyncOperation ao = SceneManager.LoadSceneAsync ("Station-" + StationManager.SELECTED_STATION);
		// With activation off, Unity holds progress at 0.9. The exact check then allows
		// activation, and the loop runs until isDone.
		ao.allowSceneActivation = false;

		float loadDuration = 0.0f;

		while(!ao.isDone)
		{
			loadDuration += 1f / 60f;

			if (ao.progress == 0.9f) 
			{
				ao.allowSceneActivation = true;
			}

			yield return null;
		}
	}

	/// <summary>
	/// The fader calls this once its fade ends, passing the state that was requested.
	/// </summary>
	public void ScreenFadeCompleted (GameState pendingGameState)
	{
		LaunchScene (pendingGameState);
	}
}
