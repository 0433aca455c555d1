/*
 * Runs the block-merging game on a grid stored as matrix[column][row], where row 0 holds the
 * single player block at column wiodacy. Each tap goes through Turn: the player block steps left
 * or right and merges with, eats or dies against its neighbour, then MoveDown drops every block
 * one row and SpawnRandom adds up to two blocks at the top of columns 0 and 1. Blocks are taken
 * from and returned to the allocator built in Awake. Animated removals are deferred through delay,
 * so the matrix changes at once while the visuals finish later. gameState gates input, Won and
 * Lose end the round through PrepareEndScreen and CheckResults, which save records in PlayerPrefs,
 * and Reset starts a new round.
 */
using UnityEngine;
using System.Collections;
using System;

// Logika ustawiania klocków w odpowiednich miejscach
public class KlockiLogic2 : MonoBehaviour {

	/// <summary>
	/// Every board block is obtained through CreateKlocek and handed back with release together
	/// with its value.
	/// </summary>
	private Collector allocator;

	/// <summary>
	/// World-space gap added to each sprite's width and height when CalculateDestination spaces out
	/// the grid cells.
	/// </summary>
	public float margin = 8;

	// Zwykły kolor tła
	public Sprite defaultKlocek;

	// Wzorzec (Prefab) klocka
	public Sprite[] wzorceKlockow;

	// Maksymalna ilość pojedyńczych klocków w jednym rzędzie
	public int spawnMax = 3;

	// Liczba rzędów wierszy
	public int rows = 8;

	// Liczba kolumn w jednym wierszu
	public int columns = 5;

	// Wzorcowy Klocek
	public KlocekLogic wzorKlocka;

	/// <summary>
	/// When false, Turn only moves the player block, and the board neither drops nor gets new
	/// blocks.
	/// </summary>
	public bool normalMode = true;

	// Macierz klocków
	private KlocekLogic[][] matrix; 

	// Szybkość symulacji w skali od 0 do 1 <0 ; wolno, 1 ; hard, -1 szybko
	public float computerPlay = 0;

	// Używany do rozpędzania
	public int firstLowest = 12;

	/// <summary>
	/// Start copies this into transitionSpeed, which is the duration of slides and fades and the
	/// default wait before an animated block is released.
	/// </summary>
	public float defaultSpeed = 0.4f;

	public float boostSpeed = 2f;

	public float boostThreshold = 0.3f;

	public float effectIntensity = 0.15f;

	private float transitionSpeed = 0.025f;

	/// <summary>
	/// When set, turnLeft also treats a value-9 block above the player as a threat for the computer
	/// player.
	/// </summary>
	public bool infinityMode;

	public bool skipSavedData = false;

	/// <summary>
	/// Lower bound of the value rolls in SpawnRandom; if it is negative a roll can come out
	/// negative, and a negative roll spawns no block in that slot.
	/// </summary>
	public int chanceForBlank = 0;

	/// <summary>
	/// Turn ignores taps while this is 0, and the first tap in state 2 starts the clock and
	/// switches to 1.
	/// </summary>
	private int gameState = 0;
	/* 0 - prezentacja
	 * 1 - gracz wykonuje ruch
	 * 2 - gotowość do rozpoczęcia gry 
	 */

	public int wonGames;
	public int lostGames;

	/// <summary>
	/// Real-time timestamp of the round start, set by Reset and again on the first tap; all elapsed
	/// times are measured from it.
	/// </summary>
	public float playTime;

	/// <summary>
	/// Spawns per level: a level goes up once generation exceeds it, so with 12 a level lasts 13
	/// spawns; CheckResults also needs more moves than this for a win to count.
	/// </summary>
	public int levelChops = 12;

	public KlocekLogic podglad;

	/// <summary>
	/// Column of the player block in row 0; MoveLeft and MoveRight shift it by one after each step,
	/// and MoveDown keeps the block in this column while clearing the rest of row 0.
	/// </summary>
	private int wiodacy;

	private ProgressLogic progressLogic;

	/// <summary>
	/// When set, SpawnRandom may swap which of columns 0 and 1 gets the harder block.
	/// </summary>
	public bool swapSides = true;

	private TapHelp tapHelper;

	public MenuPane levelNotification;

	public GUIText levelText;

	public GUIText subLevelText;

	public bool timeRush = true; 

	/// <summary>
	/// While set, FixedUpdate keeps refreshing subLevelText with the running move count and time.
	/// </summary>
	private bool showingLevelNotification = false;

	private float showingLevelNotificationTime;

	public MenuPane mainMenu;

	public GUIText mainText;

	public GUIText resultText;

	public GUIText resultDetText;

	public int winningGames;

	public int playedGames;

	public int mostChops;

	/// <summary>
	/// Loaded from PlayerPrefs as float.MaxValue when nothing is saved, so the first win always
	/// beats it.
	/// </summary>
	public float fastestTime;

	/// <summary>
	/// Set by CheckResults only when a round counts as a win.
	/// </summary>
	public bool playerWonTheGame = false;

	private Ads ads;


	private OnStats stats;

	private Soundy music;

	/// <summary>
	/// Checked before each sound effect plays; music is handled separately.
	/// </summary>
	private bool soundFxOn = true;

	private AudioSource leftSource;

	private AudioSource rightSource;

	private AudioSource endSource;

	/// <summary>
	/// Outcome chosen by CheckResults that selects the end-screen texts in PrepareEndScreen.
	/// </summary>
	private enum WinCategory {
		NONE,
		MOST_CHOPS,
		FASTEST_TIME,
		WIN_BUT_NOT_BETTER
	}

	/// <summary>
	/// Only stores the flag, which every later sound-effect call checks.
	/// </summary>
	public void TurnSoundFX (bool on, bool instant) {
		this.soundFxOn = on;
	}

	/// <summary>
	/// Fades the music toward level 1, used when play stops.
	/// </summary>
	void MusicLouder (bool mindON) {
		music.Fade (1, 2F);
	}


	/// <summary>
	/// Fades the music down to 0.08 while a round is being played.
	/// </summary>
	void MusicPiano (bool mindON) {
		music.Fade (0.08F, 2F);
	}

	/// <summary>
	/// When unmuting, the level follows the state: quiet while playing (state 1), loud otherwise.
	/// </summary>
	public void TurnMusic (bool on, bool instant) {
		if (on) {
			music.source.mute = false;
			if (gameState==1) {
				MusicPiano (false);
			} else {
				MusicLouder (false);
			}
		}
		else {
			music.source.mute = true;
		}
	}

	/// <summary>
	/// CheckResults runs first because it updates the counters and records that the texts then
	/// show; the time is rounded to three decimals, e.g. 12.34567 becomes 12.346.
	/// </summary>
	private void PrepareEndScreen (bool reachedGoal) {
		float playedTime = 0;
		WinCategory result = CheckResults (reachedGoal, ref playedTime);
		// Cleared first because the WIN_BUT_NOT_BETTER branch never sets resultDetText.
		resultDetText.text = String.Empty;
		resultText.text = String.Empty;
		float round = (float) Math.Round (playedTime, 3);

		stats.SendScoreToLeaderboard ();

		switch (result) {
			case WinCategory.MOST_CHOPS :
			
				mainText.text = "Game Over!";
				resultText.text = "Congratulations!\nYou set a new record!";
				resultDetText.text = "You made " + moves + (moves==1?" chop":" chops");
				// The ad hook gets the current move count for a new record and the stored best
				// move count in the other cases.
				ads.OnSuccess (moves);

			break;

			case WinCategory.FASTEST_TIME :

				mainText.text = "Congratulations!";
				resultText.text = "You win and\nset a new record!";
				resultDetText.text = "Your time is " + round + " sec";
				ads.OnSuccess(moves);

			break;

			case WinCategory.NONE :
			
				mainText.text = "Timber 2048";
				resultText.text = "Game Over!\nYou made " + moves + (moves==1?" chop":" chops");
				resultDetText.text = "The record is " + mostChops;
				ads.OnSuccess(mostChops);

			break;

			case WinCategory.WIN_BUT_NOT_BETTER:
				
				mainText.text = "You win!";
				float record = (float) Math.Round (fastestTime, 3);
				resultText.text = "Your time is " + round + " sec\nThe record is " + record + " sec";
				ads.OnSuccess(mostChops);

			break;
		}
	}

	/// <summary>
	/// Saves the play count, measures elapsed time and records a new move best; a win, which needs
	/// reachedGoal and more than levelChops moves, then overrides that result. Example: 15 moves
	/// with levelChops 12, goal reached in 40 s against a 55 s record, returns FASTEST_TIME even if
	/// 15 is also a new move record.
	/// </summary>
	private WinCategory CheckResults (bool reachedGoal, ref float resultingTime) {
		PlayerPrefs.SetInt ("playedGames", ++playedGames);
		// Passed back through the ref so PrepareEndScreen can show it.
		resultingTime = Time.realtimeSinceStartup - playTime;



		WinCategory result = WinCategory.NONE;
		if (moves>mostChops) {
			PlayerPrefs.SetInt ("mostChops", moves);
			mostChops = moves;
			result = WinCategory.MOST_CHOPS;
		}
		if (reachedGoal && moves>levelChops) {
			playerWonTheGame = reachedGoal;
			PlayerPrefs.SetInt ("winningGames", ++winningGames);
			if (resultingTime<fastestTime) {
				PlayerPrefs.SetFloat ("fastestTime", resultingTime);
				fastestTime = resultingTime;
				return WinCategory.FASTEST_TIME;
			} else {
				return WinCategory.WIN_BUT_NOT_BETTER;
			}
		}
		return result;
	}

	/// <summary>
	/// Callback type run by delay.
	/// </summary>
	public delegate void delayFunc ();

	struct DelayParam {
		public delayFunc logic;
		public delayFunc beforelogic;
		public float time;
	}

	/// <summary>
	/// Builds the allocator and finds by name every scene object this class uses, so objects with
	/// those names must exist; saved records are read here, and skipSavedData discards the best
	/// time and move count.
	/// </summary>
	void Awake () {
		// Arguments are the value count including the blank -1, twice the board's cell count and
		// -1, then three delegates: the first instantiates a copy of wzorKlocka under this object
		// with the sprite for its value (the template sprite for -1), the second stops its tweens
		// and hides it, and the third prepares it to be shown again.
		allocator = new Collector (wzorceKlockow.Length + 1, rows * columns * 2, -1, delegate(int value) {
			GameObject newObject = (GameObject) Instantiate(wzorKlocka.gameObject);
			newObject.transform.parent = this.transform;
			KlocekLogic klocekLogic = newObject.GetComponent<KlocekLogic>();
			if (value != -1) {
				klocekLogic.spriteRenderer.sprite = wzorceKlockow[value];
			}
			klocekLogic.SetValue(value);
			return klocekLogic;
		}, delegate(KlocekLogic deallocateObject) {
			iTween.Stop(deallocateObject.gameObject);
			deallocateObject.spriteRenderer.enabled = false;
		}, delegate(KlocekLogic klocekLogic, int value) {
			// Undoes what the Die and Chop tweens leave on a block: faded colour, changed scale
			// and spin.
			klocekLogic.spriteRenderer.material.color = Color.white;
			klocekLogic.gameObject.transform.rotation = klocekLogic.defaultRotation;
			klocekLogic.gameObject.transform.localScale = klocekLogic.defaultScale;
			klocekLogic.spriteRenderer.enabled = true;
		});

		music = GameObject.Find ("Tlo").GetComponent <Soundy>();
		ads = GameObject.Find ("Ads").GetComponent <Ads>();
		stats = GameObject.Find ("Stats").GetComponent <OnStats>();
		tapHelper = GameObject.Find ("Tap").GetComponent <TapHelp> ();
		winningGames = PlayerPrefs.GetInt ("winningGames", 0);
		playedGames = PlayerPrefs.GetInt ("playedGames", 0);
		fastestTime = PlayerPrefs.GetFloat("fastestTime", float.MaxValue);
		mostChops = PlayerPrefs.GetInt("mostChops", 0);
		if (skipSavedData) {
			fastestTime = float.MaxValue;
			mostChops = 0;
		}

		leftSource = GameObject.Find ("Left").GetComponent <AudioSource>();
		rightSource = GameObject.Find ("Right").GetComponent <AudioSource>();
		
		endSource = gameObject . GetComponent <AudioSource>();

		mainMenu = GameObject.Find ("Menu").GetComponent <MenuPane>();
		mainText = GameObject.Find ("MainText").GetComponent <GUIText>();
		
		levelNotification = GameObject.Find ("Level").GetComponent <MenuPane>();
		levelText = GameObject.Find ("LevelText").GetComponent <GUIText>();
		subLevelText = GameObject.Find ("SubLevelText").GetComponent <GUIText>();
		
		resultText = GameObject.Find ("ResultText").GetComponent <GUIText>();
		resultDetText = GameObject.Find ("ResultDetText").GetComponent <GUIText>();
		
		progressLogic = GameObject . Find ("Progress").GetComponent <ProgressLogic>();
		
		// Adds the full-screen fade overlay that Start fades out.
		iTween.CameraFadeAdd ();
	}

	
	// Use this for initialization
	void Start () {
		// Fades the overlay out over 2.5 s and removes it once that time has passed.
		iTween.CameraFadeFrom (1f, 2.5f);
		delay (2.5f, delegate() {
			iTween.CameraFadeDestroy ();
		});

		// Must be set before anything animates, because moves and delayed releases read it.
		transitionSpeed = defaultSpeed;
		// Row 0 is the bottom row, since CalculateDestination places higher rows higher up.
		this.matrix = new KlocekLogic[columns][];
		for (int i=0; i<columns; i++) {
			matrix[i] = new KlocekLogic[rows];
		}

		// Background cells are blank blocks pushed 0.5 back in z and never stored in the matrix,
		// so Reset does not release them.
		for (int y=0; y<rows; y++) {
			for (int x=0; x<columns; x++) {
				KlocekLogic klocek = CreateKlocek(-1);
				Vector3 positionToBe = CalculateDestination(klocek, x, y);
				positionToBe.z = positionToBe.z + 0.5f;
				klocek.transform.position = positionToBe;
			}
		}

		Reset();
	}
	
	/// <summary>
	/// Starts a new round by clearing the counters and the board and building a start position
	/// without animation; taps start the round only after transitionSpeed has passed.
	/// </summary>
	public void Reset () {
		this.moves = 0;
		this.wiodacy = 0;
		this.playTime = Time.realtimeSinceStartup;
		this.mainMenu.Hide(1);
		this.playerWonTheGame = false;
		virutalLevel = 0;
		level = 0;
		generation = 0;
		leftSide = false;
		switcher = 0;
		challanger = 0;
		progressLogic.ResetProgress (50);

		// Deallocate what was on the board
		for (int j=0; j<rows; j++) {
			for (int i=0; i<columns; i++) {
				if (matrix[i][j] != null) {
					KlocekLogic klocek = matrix[i][j];
					allocator.release (klocek.value, klocek);
					matrix[i][j] = null;
				}
			}
		}

		// The value-0 block at row 2 falls two rows over the two MoveDown calls and becomes the
		// player block at column 0, row 0, matching wiodacy 0; each SpawnRandom adds top-row
		// blocks, and a last value-0 block goes in at row rows-3.
		Spawn (CreateKlocek (0), 0, 2, false);
		for (int j=0; j<2; j++) {
			MoveDown(false);
			SpawnRandom(false);
		}
		Spawn (CreateKlocek (0), 0, rows-3, false);

		// Turn starts a round only once this has set state 2.
		delay (transitionSpeed, delegate() {
			gameState = 2;
		});

		ads.ConsumeAd ();
		tapHelper.StartHelp ();
		GC . Collect ();
	}

	/// <summary>
	/// Ends the round as a win: end screen, menu in, sound, music back up, and taps blocked by
	/// state 0.
	/// </summary>
	public void Won () {
		PrepareEndScreen (true);
		levelNotification.Hide (0.2F);
		mainMenu.Spring (1F);
		if (soundFxOn) {
			endSource.Play();
		}
		MusicLouder (true);
		gameState = 0;
		wonGames++;
	}

	public void Lose () {
		PrepareEndScreen (false);
		iTween.ShakePosition (Camera.main.gameObject, new Vector3 (0.05F, 0.05F, 0), 1f);
		levelNotification.Hide (0.2F);
		mainMenu.Spring (1F);

		MusicLouder (true);

		if (soundFxOn) {
			endSource.Play();
		}
		gameState = 0;
		lostGames++;
	}

	private bool leftSide = false;
	private int switcher = 0;
	private int challanger = 0;

	/// <summary>
	/// Every second call may roll a harder challenger value with a 90% chance; the other value
	/// always comes from the normal range. Example with level 0 and chanceForBlank 0: the normal
	/// roll is Range(0, 1), which is always 0, and a challenger is Range(2, sprite count) with an
	/// exclusive upper bound.
	/// </summary>
	public void SpawnRandom (bool animate) {
		if (swapSides) {
			// Switch between left and right center spawning
			if (switcher++%2==1 && UnityEngine.Random.Range (0, 100)<50) {
				leftSide = !leftSide;
			}
		}

		// Challange randoming
		bool chanllange = false;
		if (challanger++ % 2==0) {
			chanllange = UnityEngine.Random.Range (0, 100)<90;
		}

		int xs, xt;

		// Challanger is a level or two harder
		if (chanllange) {
			xs = UnityEngine.Random.Range (Mathf.Min (level+2, 9), wzorceKlockow.Length);
		// Normal random
		} else {
			xs = UnityEngine.Random.Range (chanceForBlank, Mathf.Min (level + 1, 9));
		}


		// "Kind" randoming always normal and easier;
		xt = UnityEngine.Random.Range (chanceForBlank, Mathf.Min (level + 1, 9));

		// New blocks always enter in the top row, at columns 0 and 1.
		int y = rows - 1;
		if (leftSide) {
			if (xs >=0) {
				Spawn (CreateKlocek (xs), 0, y, animate);
			}
			if (xt >=0) {
				Spawn (CreateKlocek (xt), 1, y, animate);
			}
		} else {
			if (xt >=0) {
				Spawn (CreateKlocek (xt), 0, y, animate);
			}
			if (xs >=0) {
				Spawn (CreateKlocek (xs), 1, y, animate);
			}
		}
		// 10 -> 2048 9 -> 1024 8 -> 512
		if ((++generation)>levelChops) {
			if (level<9) {
				level++;
			}
			virutalLevel++;
			generation = 0;
			
			progressLogic.LevelUp (0.1f);
			levelText.text = "Level " + virutalLevel;
			showingLevelNotification = true;
			showingLevelNotificationTime = 0;
			levelNotification.Spring(1);
			// Hides the notification after 2.5 s of scaled time, because delay waits with
			// WaitForSeconds.
			delay (2.5f, delegate() {
				showingLevelNotification = false;
				levelNotification.Hide (1);
			});
		}
	}

	/// <summary>
	/// Throttled to one text update per 0.01 s of real time; e.g. 7 moves after 3.4567 s shows "7
	/// chops in 3.457 sec".
	/// </summary>
	void FixedUpdate () {
		if (showingLevelNotification && showingLevelNotificationTime < Time.realtimeSinceStartup) {
			showingLevelNotificationTime = Time.realtimeSinceStartup + 0.01f;
			float time = Time.realtimeSinceStartup - playTime;
			float playedTime = (float) Math.Round (time, 3);
			subLevelText.text = moves + " chops in " + String.Format("{0:0.000}", playedTime) + " sec";
		}
	}

	private void Destroy (int x, int y, bool animate) {
		Destroy (x, y, animate, -1);
	}

	/// <summary>
	/// Clears the cell at once, but when animating releases the block only after time seconds
	/// (transitionSpeed when time is -1), so the tween can finish while the cell is already free
	/// for blocks moving this turn.
	/// </summary>
	private void Destroy (int x, int y, bool animate, float time) {
		KlocekLogic klocek = matrix [x][y];
		if (animate)
		{
			delay (time==-1f?transitionSpeed:time, delegate() {
				allocator.release (klocek.value, klocek);
			});
		} else {
			allocator.release (klocek.value, klocek);
		}
		matrix [x] [y] = null;
	}

	/// <summary>
	/// The value changes at once so later comparisons this turn see it, while an animated sprite
	/// swap waits until the merging block has slid in; reaching value 10 wins the round.
	/// </summary>
	private void Upgrade (int x, int y, bool animate) {
		KlocekLogic klocek = matrix [x] [y];
		int val = klocek.GetValue () + 1;
		
		if (animate)
		{
			delay (transitionSpeed, delegate() {
				klocek.spriteRenderer.sprite = wzorceKlockow [val];
			});
		} else {
			klocek.spriteRenderer.sprite = wzorceKlockow [val];
		}

		podglad = klocek;
		
		klocek.SetValue (val);
		if (val >= 10) {
			Won ();
		}
	}

	/// <summary>
	/// Checks only the column equal to wiodacy: the player block moves into an empty cell, merges
	/// with an equal block, eats a smaller one, or dies against a larger one and loses. Returns
	/// true when the player block is present and not already in the last column.
	/// </summary>
	public bool MoveRight () {
		int y = 0;
		bool hasBeenMoved = false;
		// Scanning right to left means the block moved to x+1 has already been passed and is not
		// handled twice.
		for (int x = columns-1; x>=0; x--) {
			// Jestem wiodacy
			if (x != wiodacy) {
				continue;
			}

			if (matrix[x][y]!=null) {
				if (x==columns-1) {
					continue;
				} else {
					hasBeenMoved = true;
				}

				KlocekLogic klocek = matrix[x][y];
				if (!isOccupied (x+1, y)) {
					Move (x, y, (x+1), y, false);
					wiodacy++;
				} else if (isFriend (klocek, x+1, y)) {
					Promote (x, y, x+1, y, false);
					wiodacy++;
				} else if (isVictim (klocek, x+1, y)) {
					Attack (x, y, x+1, y, false);
					wiodacy++;
				} else if (isEnemy (klocek, x+1, y)) {
					// The death is animated even though the step itself is not, so the loss is
					// visible.
					Die (x, y, x+1, y, true);
					Lose ();
					continue;
				}
			}	
		}
		return hasBeenMoved;
	}

	/// <summary>
	/// Mirror of MoveRight; scanning left to right keeps a block moved to x-1 from being visited
	/// again.
	/// </summary>
	public bool MoveLeft () {
		int y = 0;
		bool hasBeenMoved = false;
		for (int x = 0; x<columns; x++) {
			// Jestem wiodacy
			if (x != wiodacy) continue;

			if (matrix[x][y]!=null) {
				if (x==0) {
					continue;
				} else {
					hasBeenMoved = true;
				}

				KlocekLogic klocek = matrix[x][y];
				if (!isOccupied (x-1, y)) {
					Move (x, y, (x-1), y, false);
					wiodacy--;
				} else if (isFriend (klocek, x-1, y)) {
					Promote (x, y, x-1, y, false);
					wiodacy--;
				} else if (isVictim (klocek, x-1, y)) {
					Attack (x, y, x-1, y, false);
					wiodacy--;
				} else if (isEnemy (klocek, x-1, y)) {
					Die (x, y, x-1, y, true);
					Lose ();
					continue;
				}
			}	
		}
		return hasBeenMoved;
	}

	/// <summary>
	/// Drops the board one row, scanning upward from row 0 so each block moves at most once and
	/// lower cells are freed before the block above checks them. Row-0 blocks other than the player
	/// block vanish. A falling block moves into empty space, merges with an equal block, crushes a
	/// smaller one (and the round is lost), or is chopped off against a larger one.
	/// </summary>
	public void MoveDown (bool animate) {
		for (int y = 0; y < rows; y++) {
			for (int x = 0; x < columns; x++) {
				if (matrix[x][y]!=null) {
					if (y==0) {
						if (x!=wiodacy) {
							Disappear(x, y, animate);
						}
						continue;
					}
					
					KlocekLogic klocek = matrix[x][y];
					if (!isOccupied (x, y-1))
					{
						Move (x, y, x, y-1, animate);
					} else if (isFriend (klocek, x, y-1))
					{
						Promote (x, y, x, y-1, animate);
					} else if (isVictim (klocek, x, y-1))
					{
						Attack (x, y, x, y-1, animate);
						Lose ();
					} else if (isEnemy (klocek, x, y-1))
					{
						// Chopped blocks fly off to the left from column 0 and to the right from
						// any other column.
						Chop (x, y, (x==0), animate);
					}
				}
			}
		}
	}

	bool isOccupied (int x, int y) {
		return matrix [x] [y] != null;
	}

	/// <summary>
	/// Neighbour tests by value: friend is equal, victim smaller, enemy larger than the given
	/// block, and an empty cell is none of them.
	/// </summary>
	bool isFriend (KlocekLogic klocek, int x, int y) {
		return isOccupied (x,y) && matrix [x] [y].GetValue () == klocek.GetValue ();
	}

	bool isVictim (KlocekLogic klocek, int x, int y) {
		return isOccupied (x,y) && matrix [x] [y].GetValue () < klocek.GetValue ();
	}

	bool isEnemy (KlocekLogic klocek, int x, int y) {
		return isOccupied (x,y) && matrix [x] [y].GetValue () > klocek.GetValue ();
	}

	/// <summary>
	/// Picks the computer player's direction from the block above the player: if it is larger, or
	/// value 9 in infinityMode, the player leaves its column, going left unless it is in column 0;
	/// otherwise it goes left only from column 0, where MoveLeft does nothing, and right from any
	/// other column.
	/// </summary>
	bool turnLeft () {
		KlocekLogic klocek = matrix [wiodacy] [0];
		bool specialCondition = false;
		if (infinityMode && isOccupied (wiodacy, 1) && matrix [wiodacy] [1].GetValue () == 9) {
			specialCondition = true;
		}

		if (isEnemy (klocek, wiodacy, 1) || specialCondition) {
			return wiodacy!=0;
		} else {
			return wiodacy==0;
		}
	}

	KlocekLogic CreateKlocek (int value) {
		return allocator.allocate (value);
	}

	/// <summary>
	/// Centres the grid on this object. Example with columns 5 and cell width s (sprite width plus
	/// margin): column 0 lands at centre x minus 2s, column 2 at the centre and column 4 at plus
	/// 2s; rows work the same way.
	/// </summary>
	Vector3 CalculateDestination (KlocekLogic klocek, int x, int y) {
		Vector3 size = klocek.spriteRenderer.sprite.bounds.size;
		float sizex = size.x + margin;
		float sizey = size.y + margin;
		Vector3 destination = this.transform.position;
		destination.x = destination.x - columns * sizex / 2f + sizex * (x+1) - sizex / 2f;
		destination.y = destination.y - rows * sizey / 2f + sizey * (y+1) - sizey / 2f;
		return destination;
	}

	/// <summary>
	/// Merges the block at (xs, ys) into the equal block at (x, y): the mover slides and fades out,
	/// the target gets a scale punch, the source cell is cleared and the target is upgraded.
	/// </summary>
	void Promote (int xs, int ys, int x, int y, bool animate) {
		KlocekLogic klocek = matrix [xs] [ys];
		KlocekLogic unmoved = matrix [x] [y];

		Vector3 destination = CalculateDestination (klocek, x, y);

		if (animate)
		{
			iTween.MoveTo (klocek.gameObject, iTween.Hash ("x", destination.x, "y", destination.y, "time", transitionSpeed));
			iTween.FadeTo (klocek.gameObject, iTween.Hash ("alpha", 0, "time", transitionSpeed));
		}
		
		iTween.PunchScale (unmoved.gameObject, iTween.Hash ("amount", new Vector3(0.5f, 0.5f, 0), "time", 1f));
		Destroy (xs, ys, animate);
		Upgrade (x, y, animate);
	}


	/// <summary>
	/// Moves a block onto a smaller one and removes the smaller block with Die.
	/// </summary>
	void Attack (int xs, int ys, int x, int y, bool animate) {
		KlocekLogic klocek = matrix [xs] [ys];
		
		Vector3 destination = CalculateDestination (klocek, x, y);
		
		if (animate)
		{
			iTween.MoveTo (klocek.gameObject, iTween.Hash ("x", destination.x, "y", destination.y, "time", transitionSpeed));
		} else {
			klocek.transform.position = destination;
		}
		
		// Must come before the matrix writes, because Die clears (x, y) and would otherwise erase
		// the mover.
		Die (x,y, animate);

		matrix [xs] [ys] = null;
		matrix [x] [y] = klocek;
	}

	/// <summary>
	/// Slides the block to (x, y), then removes it from its own cell.
	/// </summary>
	void Sucide (int xs, int ys, int x, int y, bool animate) {
		KlocekLogic klocek = matrix [xs] [ys];
		
		Vector3 destination = CalculateDestination (klocek, x, y);
		
		if (animate)
		{
			iTween.MoveTo (klocek.gameObject, iTween.Hash ("x", destination.x, "y", destination.y, "time", transitionSpeed));
		} else {
			klocek.transform.position = destination;
		}
		
		Die (xs,ys, animate);
	}

	/// <summary>
	/// The matrix is updated without waiting for the tween.
	/// </summary>
	void Move (int xs, int ys, int x, int y, bool animate) {
		KlocekLogic klocek = matrix [xs] [ys];
		
		Vector3 destination = CalculateDestination (klocek, x, y);

		if (animate)
		{
			iTween.MoveTo (klocek.gameObject, iTween.Hash ("x", destination.x, "y", destination.y, "time", transitionSpeed, "easetype", iTween.EaseType.easeInExpo));
		} else {
			klocek.transform.position = destination;
		}

		matrix [xs] [ys] = null;
		matrix [x] [y] = klocek;
	}

	void Die (int x, int y, bool animate) {
		Die (x, y, -1, -1, animate);
	}

	/// <summary>
	/// Fades and grows the block over one second, first sliding it toward (xs, ys) unless they are
	/// -1, and releases it after 1 s so the effect can play.
	/// </summary>
	void Die (int x, int y, int xs, int ys, bool animate) {
		KlocekLogic klocek = matrix [x] [y];

		if (animate)
		{
			if (xs != -1 && ys != -1) {
				Vector3 destination = CalculateDestination (klocek, xs, ys);
				iTween.MoveTo (klocek.gameObject, iTween.Hash ("x", destination.x, "y", destination.y, "time", transitionSpeed, "easetype", iTween.EaseType.easeInExpo));
			}
			iTween.FadeTo (klocek.gameObject, iTween.Hash ("alpha", 0, "time", 1f));
			Vector3 klocekPozycja = klocek.gameObject.transform.position;
			klocekPozycja.z -= 1;
			klocek.gameObject.transform.position = klocekPozycja;
			iTween.ScaleBy(klocek.gameObject, iTween.Hash ("amount", new Vector3(1.75f, 1.75f, 0), "time", 1f));
		}
		
		Destroy (x, y, animate, 1f);
	}

	/// <summary>
	/// For a block cut off by a larger one: when animated it grows, fades, drifts 6 units sideways
	/// and spins during the second before its release.
	/// </summary>
	void Chop (int x, int y, bool left, bool animate) {
		KlocekLogic klocek = matrix [x] [y];
		
		if (animate)
		{

			Vector3 klocekPozycja = klocek.gameObject.transform.position;
			klocekPozycja.z -= 1;
			klocek.gameObject.transform.position = klocekPozycja;

			iTween.ScaleBy(klocek.gameObject, iTween.Hash ("amount", new Vector3(1.75f, 1.75f, 0), "time", 1f));
			iTween.FadeTo (klocek.gameObject, iTween.Hash ("alpha", 0, "time", 1f));
			iTween.MoveBy (klocek.gameObject, iTween.Hash ("x", (left?-6:6), "y", 0.5f, "time", 2.5));

			iTween.RotateBy (klocek.gameObject, iTween.Hash (
				"z", (left?15:-15),
				"speed", 150,
				"ignoretimescale", true,
				"looptype", iTween.LoopType.loop,
				"easetype", iTween.EaseType.linear
			));
			
		}
		
		Destroy (x, y, animate, 1f);
	}

	/// <summary>
	/// Fades out a leftover row-0 block over transitionSpeed before its release.
	/// </summary>
	void Disappear (int x, int y, bool animate) {
		KlocekLogic klocek = matrix [x] [y];
		if (animate)
		{
			iTween.FadeTo (klocek.gameObject, iTween.Hash ("alpha", 0, "time", transitionSpeed));
		}
		Destroy (x, y, animate);
	}

	/// <summary>
	/// Stores the block in the matrix and snaps it to its cell; when animated it only fades in.
	/// </summary>
	void Spawn (KlocekLogic klocek, int x, int y, bool animate) {
		Vector3 destination = CalculateDestination (klocek, x, y);
		if (animate) {
			iTween.FadeFrom (klocek.gameObject, iTween.Hash ("alpha", 0, "time", transitionSpeed));
		}
		matrix [x] [y] = klocek;
		klocek.transform.position = destination;
	}

	/// <summary>
	/// Returns false and does nothing after a round has ended; the first tap of a round starts the
	/// clock and quiets the music.
	/// </summary>
	public bool Turn (bool left) {
		if (gameState==0) {
			return false;
		}
		
		if (gameState==2) {
			gameState=1;
			MusicPiano (true);
			this.playTime = Time.realtimeSinceStartup;
			tapHelper . StopHelp ();
			progressLogic.ResetProgress (50);
		}

		// Fast tapping speeds the game up: timeScale is 1 + (0.5 - min(0.5, reaction)). Taps 0.2 s
		// apart give 1.3, and taps 0.5 s or more apart give 1.0, so it stays between 1 and 1.5.
		float reactionTime = Time.realtimeSinceStartup - lastUserClick;

		float scaling = Mathf.Min (0.5f, reactionTime);

		Time.timeScale = 1 + (0.5f - scaling);
		lastUserClick = Time.realtimeSinceStartup;

		progressLogic.Increase ();

		if (left) {
			MoveLeft ();
			if (soundFxOn) {
				leftSource.Play();
			}
		} else {
			MoveRight ();
			if (soundFxOn) {
				rightSource.Play();
			}
		}
		
		// The sideways step may already have lost the round and set gameState to 0, so the board
		// only drops and spawns while play continues.
		if (gameState!=0 && normalMode) {
			MoveDown (true);
			SpawnRandom (true);
		}

		// Checked again because MoveDown can win or lose the round, and a tap that ends it is not
		// counted.
		if (gameState!=0) {
			moves++;
		}
		return true;
	}

	/// <summary>
	/// True only while a round is in play and timeRush is set.
	/// </summary>
	public bool Running () {
		return gameState==1 && timeRush;
	}

	/// <summary>
	/// Taps counted this round, shown as chops.
	/// </summary>
	public int moves;
	/// <summary>
	/// Real time before which the computer player waits for its next tap.
	/// </summary>
	private float lastClick;
	private float lastUserClick;
	private int generation;
	private int virutalLevel = 0;
	private int level = 0;

	// Update is called once per frame
	void Update () {
		// The Jump button restarts the round at any time.
		if (Input.GetButtonDown ("Jump")) {
			Reset ();
			return;
		}

		// With computerPlay non-zero, turnLeft drives one tap every computerPlay seconds of real
		// time until the round ends.
		if (computerPlay != 0 && lastClick<Time.realtimeSinceStartup) {
			if (gameState != 0) {
				lastClick = Time.realtimeSinceStartup + computerPlay;
				Turn (turnLeft ());
			}
		}
	}
	
	/// <summary>
	/// Runs beforeLogic at once and logic after time seconds in a coroutine on this object;
	/// WaitForSeconds uses scaled time, so faster tapping in Turn also shortens these waits.
	/// </summary>
	public void delay (float time, delayFunc beforeLogic, delayFunc logic) {
		DelayParam p;
		p.time = time;
		p.logic = logic; 
		p.beforelogic = beforeLogic;
		StartCoroutine (delayCall (p));
	}
	
	public void delay (float time, delayFunc logic) {
		delay (time, null, logic);
	}

	private IEnumerator delayCall (DelayParam param) {
		if (param.beforelogic != null)
			param.beforelogic ();
		yield return new WaitForSeconds (param.time);
		param.logic ();
	}

}
