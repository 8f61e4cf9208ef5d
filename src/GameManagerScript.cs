/*
 * Runs a timed guessing round as a state machine. Update turns LOAD_LEVEL into a new level and
 * ticks the timer. OnGUI buttons move play between the menu, level, win and lose states. A level
 * picks distinct random globe prefabs, shows them sorted and scores the seconds left on a win.
 * Globe hits arrive through globeHit, and CalculateCorrect checks them against the board by
 * position. The menu waits for the Play Games sign-in callback, and leaving a lost round reports
 * the score.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using GooglePlayGames;

public class GameManagerScript : MonoBehaviour {

	public AdManagerScript AdManager;

	public bool UseAdMob = true;

	private enum GameState
	{
		INIT,
		MAIN_MENU,
		START_GAME,
		GAME_STARTED,
		
		LOAD_LEVEL,
		LEVEL_STARTED,
		
		YOU_WIN,
		YOU_LOSE,
		
		GAME_OVER
	};
	/// <summary>
	/// Starts as INIT, the first enum value, so no menu is drawn until the sign-in callback sets
	/// MAIN_MENU.
	/// </summary>
	private GameState _gameState;

	public int SkillLevel = 3;

	private bool _authenticated;

	private int _currentScore;

	/// <summary>
	/// Prefab indices into Globes in the order to be found; _currentGuess records indices in the
	/// same space.
	/// </summary>
	private List<int> _currentBoard;
	private List<GameObject> _guessingGlobes;
	private List<int> _currentGuess;

	public GUIText GUITimer;
	public GUIText GUIScore;

	public GameObject[] Globes;

	void Start()
	{
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();

		GUITimer.fontSize = ScreenFontSize(60);
		GUIScore.fontSize = ScreenFontSize(60);

		// The callback runs whether sign-in succeeds or fails; _authenticated only gates the
		// leaderboard button.
		Social.localUser.Authenticate((bool success) => {
			_authenticated = success;
			Debug.Log("Authentication : " + success, this);
			_gameState = GameState.MAIN_MENU;
			GUITimer.enabled = false;
		});
	}

	private float _currentTime = 15.0f;
	void NewLevel()
	{
		_currentTime = 16.0f;
		GUITimer.enabled = true;
		GUIScore.enabled = true;
		GUIScore.text = "Score: " + _currentScore;
		GUITimer.text = "00:16";

		_currentBoard = getBoard(SkillLevel, Globes.Length);
		// A sorted copy is what gets shown, so the screen order never gives away the order to
		// guess.
		var pretty_board = new List<int>(_currentBoard);

		pretty_board.Sort();

		_currentGuess = new List<int>();

		if(_guessingGlobes != null)
		{
			foreach(var go in _guessingGlobes)
			{
				Destroy(go);
			}
		}

		_guessingGlobes = new List<GameObject>();

		for(int i =0; i < pretty_board.Count; i++)
		{
			// Globes sit two units apart from x = -2 at y = -2; three picks land at -2, 0 and 2.
			_guessingGlobes.Add((GameObject)Instantiate(Globes[pretty_board[i]],new Vector3(i*2.0f - 2.0f,-2.0f,0),Quaternion.identity));
		}

	}

	/// <summary>
	/// Draws indices in [0, max_colors) and skips repeats until num_colors are held, so num_colors
	/// must not exceed max_colors or the loop never ends.
	/// </summary>
	List<int> getBoard(int num_colors, int max_colors)
	{
		var board = new List<int>();
		int next_color= 0;
		bool done = false;

		while (!done)
		{
			next_color = UnityEngine.Random.Range(0,max_colors);
			if( !board.Contains(next_color) )
			{
				board.Add(next_color);
				Debug.Log("Picked: " + next_color);
				if(board.Count == num_colors)
					done = true;
			}	
		}

		return board;
	}

	void OnGUI() 
	{
		int scr_height = Screen.height;
		int scr_width = Screen.width;
		// Buttons take 85% of screen width and 10% of height, centred; a 1000x2000 screen gives
		// 850x200 at (75, 900).
		int but_width = (int)(scr_width*.85f);
		int but_height = (int)(scr_height*.10f);
		int but_center_x = (int)(scr_width*0.5f - but_width*0.5f);
		int but_center_y = (int)(scr_height*0.5f - but_height*0.5f);
		
		GUI.skin.label.fontSize = ScreenFontSize(60);
		GUI.skin.button.fontSize = ScreenFontSize(60);

		if(_gameState == GameState.MAIN_MENU)
		{
			if(GUI.Button(new Rect(but_center_x,but_center_y, but_width, but_height), "START GAME"))
			{
				_gameState = GameState.LOAD_LEVEL;
			}

			if(_authenticated && GUI.Button(new Rect(but_center_x,but_center_y+but_height+20 , but_width, but_height), "LEADERBOARD"))
			{
				((GooglePlayGames.PlayGamesPlatform) Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
			}
		}
		else if(_gameState == GameState.YOU_LOSE)
		{
			if(GUI.Button(new Rect(but_center_x,but_center_y-but_height, but_width, but_height), "TRY AGAIN"))
			{
				// Both exits from a lost round report the score before resetting it to 0.
				Social.ReportScore(_currentScore, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {
					Debug.Log("ReportScore: " + success);
				});

				_currentScore = 0;
				_gameState = GameState.LOAD_LEVEL;
			}

			if(GUI.Button(new Rect(but_center_x,but_center_y + 20, but_width, but_height), "MAIN MENU"))
			{
				Social.ReportScore(_currentScore, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {
					Debug.Log("ReportScore: " + success);
				});
				GUITimer.enabled = false;
				GUIScore.enabled = false;
				_currentScore = 0;
				_gameState = GameState.MAIN_MENU;
			}
		}
		else if(_gameState == GameState.LEVEL_STARTED)
		{
			if(GUI.Button(new Rect(but_center_x,but_center_y, but_width, but_height), "WIN GAME"))
			{
				// Seconds left times 1000, truncated: 12.34 s left adds 12340.
				_currentScore += (int) (_currentTime* 1000);
				GUIScore.text = "SCORE: " + _currentScore;
				_gameState = GameState.YOU_WIN;
			}
		}
		else if(_gameState == GameState.YOU_WIN)
		{
			if(GUI.Button(new Rect(but_center_x,but_center_y, but_width, but_height), "NEXT LEVEL"))
			{
				_gameState = GameState.LOAD_LEVEL;
			}
		}

	}

	protected int ScreenDim(float dim)
	{
		return (int) (dim * Screen.width);
	}

	/// <summary>
	/// Sizes are given per 1000 pixels of screen width: 60 on a 1080-wide screen gives 64.
	/// </summary>
	protected int ScreenFontSize(float fontSize)
	{
		return ScreenDim(fontSize * 0.001f);
	}

	void Update()
	{
		if(_gameState == GameState.LOAD_LEVEL)
		{
			// Building the level and switching state in the same frame starts the timer on that
			// frame.
			NewLevel();
			_gameState = GameState.LEVEL_STARTED;
		}

		if(_gameState == GameState.LEVEL_STARTED)
		{
			UpdateTimer();
			// The exact comparison with 0 works because UpdateTimer clamps the time to 0.
			if(_currentTime == 0)
			{
				GUITimer.enabled = false;
				_gameState = GameState.YOU_LOSE;
			}
		}
	}

	/// <summary>
	/// Records the board index whose prefab has the hit globe's GlobeType; a type not on the board
	/// adds nothing. A full guess logs the match count.
	/// </summary>
	void addGuess(GlobeScript globe)
	{
		int type = globe.GlobeType;

		for(int i=0; i < _currentBoard.Count; i++)
		{
			int idx = _currentBoard[i];
			GlobeScript boardGlobe = Globes[idx].GetComponent<GlobeScript>();

			if (boardGlobe.GlobeType == type)
			{
				_currentGuess.Add(idx);
				Debug.Log("User guessed: " + idx);
				if(_currentGuess.Count == _currentBoard.Count)
				{
					Debug.Log("NumCorrect = " + CalculateCorrect());
				}
				break;
			}
				
		}
	}

	public void globeHit(GlobeScript globe)
	{
		Debug.Log("Globe Hit: " + globe.GlobeType, this);

		// Deactivating the globe stops its input polling, so each globe yields one guess.
		globe.gameObject.SetActive(false);

		addGuess(globe);
	}

	public int CalculateCorrect()
	{
		int correct = 0;

		// Counts the positions where the guess and the board hold the same index.
		for(int i=0; i < _currentGuess.Count; i++)
		{
			if(_currentGuess[i] == _currentBoard[i])
			{
				correct++;
			}
		}

		return correct;
	}

	private void UpdateTimer()
	{
		_currentTime -= Time.deltaTime;

		if ( _currentTime <= 0)
		{
			_currentTime = 0;
		}

		// The cast applies before dividing: 75.4 s becomes 75 and shows as 01:15.
		var min = (int) _currentTime / 60;
		var sec = (int) _currentTime % 60;

		GUITimer.text = string.Format("{0:00}:{1:00}", min, sec);
	}
}
