/*
 * A Unity component that runs a colour-order guessing round. GenerateBoard picks distinct random
 * colour indices as the hidden sequence and lays out the same colours, sorted, as touchable
 * buttons. Touches come in through SphereTouched, which fills the guess slots; when every slot is
 * filled it scores the guess by position, raises OnGuessesCompleted, and records a wrong guess as
 * a row of small buttons plus a count. Update counts the timer down only between StartTimer and
 * StopTimer. GenerateBoard must run before any touch, because it creates the guess and board
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void OnGuessesCompleteHandler();
public delegate void OnTimerOver();

public class BoardManagerScript : MonoBehaviour 
{

	public Transform AvailableColors;
	public Transform GuessesColors;
	public Transform PastGuessesRoot;
	public GameObject GuessBack;

	public GameObject LED_BUTTON;
	public GameObject LED_BACKING;

	public Color[] Colors;
	public AudioClip[] KeySounds;

	public GUIText GUITimer;
	public GUIText GUIScore;
	public GUIText GUITries;

	private List<GameObject> _globes = new List<GameObject>();
	private List<int> _currentBoard;
	private List<int> _orderedBoard;
	private List<int> _currentGuesses;
	private List<GameObject> _guessGlobes = new List<GameObject>();
	private List<GameObject> _pastGuesses = new List<GameObject>();
	private int _maxSlots = 3;
	private float _currentTime = 16.0f;
	private int _maxGuesses = 9;

	private bool isStarted;

	private int numCorrect;
	private int Guesses;
	private bool stopOnTimer;

	public event OnGuessesCompleteHandler OnGuessesCompleted;
	public event OnTimerOver OnTimerTripped;
	private int _currentScore;
	private bool _allowTouch = true;
	
	
	/// <summary>
	/// Converts a fraction of screen width to pixels, e.g. 0.5 on an 800-wide screen gives 400.
	/// </summary>
	protected int ScreenDim(float dim)
	{
		return (int)(dim * Screen.width);
	}
	
	/// <summary>
	/// Font sizes are given per thousand of screen width: 140 on an 800-wide screen gives 0.14 *
	/// 800 = 112.
	/// </summary>
	protected int ScreenFontSize(float fontSize)
	{
		return ScreenDim(fontSize * 0.001f);
	}
	
	void Start()
	{
		GUITimer.fontSize = ScreenFontSize(140.0f);
		GUIScore.fontSize = ScreenFontSize(74.0f);
		GUITries.fontSize = ScreenFontSize(100.0f);
		GenerateLEDBackings();
	}
	
	public float GetCurrentTime()
	{
		return _currentTime;
	}
	
	public int GetNumCorrect()
	{
		return numCorrect;
	}
	
	public int GetCurrentScore()
	{
		return _currentScore;
	}
	
	public void SetCurrentScore(int score)
	{
		_currentScore = score;
		GUIScore.text = _currentScore.ToString();
	}
	
	/// <summary>
	/// Flattens the prefab into a thin disc scaled by size on x and z; SphereIndex lets a touched
	/// button report its colour back to SphereTouched.
	/// </summary>
	private GameObject GenerateLEDButton(int color_index, float size, bool isInteractive)
	{
		GameObject knobObj = Instantiate(LED_BUTTON,Vector3.zero, Quaternion.identity)as GameObject;	
		SphereScript sphereScript = knobObj.GetComponent<SphereScript>();
		sphereScript.interactive = isInteractive;
		sphereScript.TheLED.renderer.material.color = Colors[color_index];
		sphereScript.SphereIndex = color_index;
		sphereScript.BoardManager = this;	
		knobObj.transform.Rotate(new Vector3(90,0,0));
		knobObj.transform.localScale = new Vector3(size,0.1f,size);
		return knobObj;
	}

	public void SetSphereTouch(bool value)
	{
		_allowTouch = value;
	}

	public void SphereTouched( GameObject sphere, int sphere_index )
	{
		// StopTimer clears this flag, so touches after the round stops are ignored.
		if(_allowTouch == false){
			return;
		}
		
		// A colour already in the guess is ignored, so a guess never repeats a colour, just as the
		// board never does.
		if(_currentGuesses.Contains(sphere_index))
		{
			return;
		}
		else
		{
			Debug.Log("BoardManager::SphereTouched: " + sphere.name);
			// A sound plays only when a clip exists for that colour index.
			if(sphere_index <= KeySounds.Length-1) {
				gameObject.audio.PlayOneShot(KeySounds[sphere_index]);
			}
			GameObject newButton = GenerateLEDButton(sphere_index, 0.75f, false);
			newButton.transform.parent = GuessesColors.transform;				
			// Slot x grows by 0.74 per filled slot, e.g. the third guess (Count 2) sits at -0.4 +
			// 1.48 = 1.08, over the matching backing.
			newButton.transform.localPosition = new Vector3(-0.4f + 0.74f * _currentGuesses.Count, 0,0);
			
			_guessGlobes.Add(newButton);
			_currentGuesses.Add(sphere_index);
			
			if(_currentGuesses.Count == _maxSlots) 
			{	
				Debug.Log("All Slots Guessed.");	
				// Scoring and the slot reset happen only when OnGuessesCompleted has a subscriber.
				if(OnGuessesCompleted != null)
				{
					CalculateCorrect();
					// Raised after CalculateCorrect, so a handler can read GetNumCorrect before
					// numCorrect is zeroed below.
					OnGuessesCompleted();
					// Each wrong guess is archived one row lower, at y = -0.35 * Guesses, e.g. the
					// third wrong guess lands at -0.7.
					if(numCorrect < _currentBoard.Count) {
						int i = 0;
						foreach(int gIndex in _currentGuesses)
						{
							GameObject newButton2 = GenerateLEDButton(gIndex, 0.4f, false);
							newButton2.transform.parent = PastGuessesRoot;				
							newButton2.transform.localPosition = new Vector3(-0.5f + 0.5f * i, -0.35f*Guesses,0);
							_pastGuesses.Add(newButton2);
							i++;
						}
						
						GameObject backing = Instantiate(GuessBack,new Vector3(0,0,0),Quaternion.identity)as GameObject;					
						backing.transform.parent = PastGuessesRoot;
						// The backing sits right of the row and shows how many colours were in the
						// right place.
						backing.transform.localPosition = new Vector3(1f, -0.35f*Guesses,0);		
						backing.GetComponentInChildren<TextMesh>().text = numCorrect.ToString();

						_pastGuesses.Add(backing);
						Guesses++;
					}
					else {
						// A fully correct guess restarts the row count; archived rows stay until
						// ClearBoard.
						Guesses = 0;
					}

					foreach(GameObject go in _guessGlobes)
					{
						DestroyObject(go);	
					}
					
					_guessGlobes.Clear();
					_currentGuesses.Clear();
					numCorrect=0;
				}										
			}
		}
	}
	
	/// <summary>
	/// Compares by position and adds to numCorrect, which must start at zero; board [2,0,4] against
	/// guess [2,4,0] gives 1.
	/// </summary>
	private void CalculateCorrect()
	{
		for(int i = 0; i < _currentBoard.Count; i++)
		{	
			Debug.Log("Checking Correct. Guess: " + _currentGuesses[i] + " Board: " + _currentBoard[i]);	
			if(_currentGuesses[i] == _currentBoard[i])
			{
				numCorrect++;
			}
		}	
	}
	
	/// <summary>
	/// numSlots must not exceed Colors.Length, or the distinct-pick loop never ends. Call
	/// ClearBoard first, since the lists tracking spawned objects are replaced here.
	/// </summary>
	public void GenerateBoard(int numSlots, float maxTime, bool stopWhenTimeOut, int maxGuesses)
	{
		_maxGuesses = maxGuesses;
		GUITries.text = maxGuesses.ToString();
		stopOnTimer = stopWhenTimeOut;
		_currentTime = maxTime + 1; //We add 1 since they can't guess immediatly.
		_maxSlots = numSlots;
		bool complete = false;
		
		_currentBoard = new List<int>();
		_orderedBoard = new List<int>();
		_currentGuesses = new List<int>();
		_guessGlobes = new List<GameObject>();
		_pastGuesses = new List<GameObject>();
		Guesses = 0;
		while(!complete)
		{
			int newRand = UnityEngine.Random.Range(0, Colors.Length);
			if(!_currentBoard.Contains(newRand))
			{
				_currentBoard.Add(newRand);					
				_orderedBoard.Add(newRand);
				
				if(_currentBoard.Count == _maxSlots)
				{
					complete = true;						
				}
			}
		}
		
		// Only the copy is sorted, so the touchable buttons do not reveal the hidden order.
		_orderedBoard.Sort();
		_globes = new List<GameObject>();
		
		float spacing = 0.74f;
		int index = 0;			

		foreach(int color_index in _orderedBoard)
		{			
			GameObject knobObj = GenerateLEDButton(color_index, 0.75f, true);					
			knobObj.transform.parent = AvailableColors;
			knobObj.transform.localPosition = new Vector3(-0.5f + spacing * index,0,0);
			_globes.Add(knobObj);				

			index++;
		}		
	}
	
	/// <summary>
	/// Called once from Start; the two rows use the same -0.5 and -0.4 offsets as the board and
	/// guess buttons, pushed back 0.32 on z.
	/// </summary>
	public void GenerateLEDBackings()
	{
		float spacing = 0.74f;	
		
		for(int i = 0; i < 5; i++) //5 is "Magic Number" Representing 5 Spaces.
		{
			GameObject LEDBACKING = Instantiate(LED_BACKING,Vector3.zero, Quaternion.identity)as GameObject;		
			LEDBACKING.transform.Rotate(new Vector3(90,0,0));
			LEDBACKING.transform.parent = AvailableColors.transform;
			LEDBACKING.transform.localPosition = new Vector3(-0.5f + spacing * i,0,0.32f);		
			
			GameObject LEDBACKING2 = Instantiate(LED_BACKING,Vector3.zero, Quaternion.identity)as GameObject;		
			LEDBACKING2.transform.Rotate(new Vector3(90,0,0));
			LEDBACKING2.transform.parent = GuessesColors.transform;
			LEDBACKING2.transform.localPosition = new Vector3(-0.4f + spacing * i,0,0.32f);				
		}		
	}
	
	public void ClearBoard()
	{
		Debug.Log("BoardManager::ClearBoard()");

		for(int i = 0; i < _globes.Count; i++) 
		{
			DestroyObject(_globes[i]);
		}
		
		foreach(GameObject go in _pastGuesses)
		{
			DestroyObject(go);	
		}
		
		foreach(GameObject go in _guessGlobes)
		{
			DestroyObject(go);	
		}
	}

	/// <summary>
	/// Changes only the label; _maxGuesses is left as is.
	/// </summary>
	public void SetTriesLeft(int tries)
	{
		GUITries.text = tries.ToString();
	}

	void Update()
	{
		if(isStarted)
		{
			UpdateTimer();	
		}
	}
	
	public void StartTimer()
	{
		Debug.Log("StartTimer Called.");
		isStarted = true;
		_allowTouch = true;
	}

	public void StopTimer()
	{
		Debug.Log("StopTimer Called.");
		isStarted = false;
		_allowTouch = false;
	}

	private void UpdateTimer()
	{
		_currentTime -= Time.deltaTime;
		
		// Clamped so the display never goes negative.
		if(_currentTime <= 0)
		{
			_currentTime = 0;
			// Clearing isStarted makes this fire once per start.
			if(stopOnTimer && isStarted)
			{
				isStarted = false;	
				if(OnTimerTripped != null)
				{
					OnTimerTripped();
				}
				foreach(GameObject go in _guessGlobes)
				{
					DestroyObject(go);	
				}
				
				_guessGlobes.Clear();
				_currentGuesses.Clear();
				numCorrect=0;
			}
		}
		
		// For example, 75.6 seconds truncates to 75, giving "00:01:15".
		int minutes = (int)(_currentTime) / 60;
		int seconds = (int)(_currentTime) % 60;
		GUITimer.text = "00:" + string.Format("{0:00}:{1:00}", minutes, seconds);
	}
	
}
