// The start: does the engine's part. It builds each level's scene in code, runs the frames, reads commands and prints what a player sees.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Level names in the order of their slots in Player.Levels, because Load passes the position
	/// found here straight to Application.LoadLevel, so this list and the assignments in Load must
	/// stay in the same order.
	/// </summary>
	public static readonly string[] Levels = { "globes", "board", "hattrick" };

	/// <summary>
	/// Five colours shared by two levels: Globes builds one globe per entry and uses the entry's
	/// index as its GlobeType, and Board receives the same array as its palette.
	/// </summary>
	static readonly Color[] Colors = { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(1, 0, 1) };

	public static int Main(string[] args)
	{
		// With no argument FirstOrDefault yields null, which IndexOf never finds in Levels, so a
		// missing or unknown level name both end here with exit code 2.
		if (!Load(args.FirstOrDefault()))
		{
			Console.WriteLine("usage: dotnet run --project example -- LEVEL, where LEVEL is one of: " + string.Join(", ", Levels));
			return 2;
		}
		string line;
		// Commands are read one per line until standard input ends, and each command runs its own
		// frames before the next line is read.
		while ((line = Console.ReadLine()) != null)
		{
			Command(line);
		}
		return 0;
	}

	/// <summary>Registers the levels, loads the one named and runs its first frame.</summary>
	public static bool Load(string level)
	{
		// The screen size is fixed before any level is built, and the click command later uses
		// Screen.height to flip button rectangles.
		Screen.width = 1080;
		Screen.height = 1920;
		Player.Levels[0] = Globes;
		Player.Levels[1] = Board;
		Player.Levels[2] = HatTrick;
		int index = Array.IndexOf(Levels, level);
		if (index < 0) return false;
		Application.LoadLevel(index);
		// One frame runs straight after loading, so the scene has been through a frame before the
		// first command arrives.
		Player.Frame();
		return true;
	}

	public static void Command(string line)
	{
		// Empty entries are dropped, so repeated spaces are ignored; a blank line leaves verb null
		// and reaches the error branch.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var verb = words.FirstOrDefault();
		float x = 0, y = 0;
		// A point needs exactly two words after the verb, both numeric; because of
		// short-circuiting, y is parsed only when x parsed.
		bool point = words.Length == 3 && Number(words[1], out x) && Number(words[2], out y);
		var label = string.Join(" ", words.Skip(1));
		// The label is every word after the verb, joined again with single spaces; when several
		// buttons share that label, the last one listed wins.
		var button = Player.Buttons.LastOrDefault(b => b.Item2 == label);
		if (verb == "tap" && point)
		{
			// Tap and move take world coordinates on the z 0 plane, and the main camera converts
			// them into a screen point.
			Player.Tap(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)));
			Player.Frame();
		}
		else if (verb == "move" && point)
		{
			// Move only sets the pointer position and runs a frame, without tapping.
			Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
			Player.Frame();
		}
		else if (verb == "click" && button != null)
		{
			var r = button.Item1;
			// The rectangle's y is turned upside down to give a screen point at its centre: with y
			// 100 and height 50 the centre is 125, so the tap lands at 1920 - 125 = 1795.
			Player.Tap(new Vector3(r.x + r.width / 2, Screen.height - (r.y + r.height / 2), 0));
			Player.Frame();
		}
		else if (verb == "wait" && words.Length == 2 && Number(words[1], out x))
		{
			// The frame count is seconds divided by Time.deltaTime, rounded; if deltaTime were
			// 0.02, "wait 1" would run 50 frames, and zero or negative seconds run none.
			for (int i = 0; i < Math.Round(x / Time.deltaTime); i++) Player.Frame();
		}
		else if (verb == "screen")
		{
			Print();
		}
		else
		{
			// A click whose label matches no button gets its own message, and anything else gets
			// the usage list.
			Console.WriteLine(verb == "click" ? "error: no button '" + label + "' on screen" : "error: unknown command '" + line + "' (tap X Y, click LABEL, move X Y, wait SECONDS, screen)");
		}
	}

	static bool Number(string word, out float value)
	{
		// Invariant culture makes "1.5" parse the same way in every locale.
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	static void Print()
	{
		// Buttons are printed first, then the text and coloured renderers of every object, in
		// Player.Objects order.
		foreach (var button in Player.Buttons)
		{
			Console.WriteLine("button " + button.Item2);
		}
		foreach (var go in Player.Objects)
		{
			var text = go.GetComponent<GUIText>();
			var mesh = go.GetComponent<TextMesh>();
			// A GUIText is shown only when it is enabled and not empty, with its line breaks
			// flattened to spaces; a TextMesh is always shown.
			if (text && text.enabled && text.text != "") Console.WriteLine("text " + text.text.Replace("\n", " "));
			if (mesh) Console.WriteLine("text " + mesh.text);
			if (go.renderer) Console.WriteLine(go.name + " at " + go.transform.position + " " + go.renderer.material.color);
		}
	}

	static void MainCamera()
	{
		// The camera sits at z -10, in front of the z 0 plane that every level places its objects
		// on.
		new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
	}

	static GUIText Text(string name)
	{
		return new GameObject(name).AddComponent<GUIText>();
	}

	static void Globes()
	{
		MainCamera();
		var manager = new GameObject("GameManager").AddComponent<GameManagerScript>();
		manager.AdManager = manager.gameObject.AddComponent<AdManagerScript>();
		manager.GUITimer = Text("Timer");
		manager.GUIScore = Text("Score");
		manager.SkillLevel = 3;
		manager.Globes = new GameObject[Colors.Length];
		for (int i = 0; i < Colors.Length; i++)
		{
			// Each globe becomes a template through Player.Prefab and is kept in manager.Globes at
			// its colour's index.
			var globe = Player.Prefab(new GameObject("Globe" + i));
			globe.AddComponent<GlobeScript>().GlobeType = i;
			globe.AddComponent<Collider2D>().size = new Vector2(1.5f, 1.5f);
			globe.AddComponent<Renderer>().material.color = Colors[i];
			manager.Globes[i] = globe;
		}
	}

	static Transform Place(string name, float x, float y)
	{
		var t = new GameObject(name).transform;
		t.position = new Vector3(x, y, 0);
		return t;
	}

	/// <summary>Makes a child object with a renderer of the given colour.</summary>
	static GameObject Part(string name, Transform parent, Color color)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<Renderer>().material.color = color;
		return go;
	}

	static void Board()
	{
		MainCamera();
		var board = new GameObject("BoardManager").AddComponent<BoardManagerScript>();
		board.gameObject.AddComponent<AudioSource>();
		board.AvailableColors = Place("AvailableColors", 0, 1);
		board.GuessesColors = Place("GuessesColors", 0, 0);
		board.PastGuessesRoot = Place("PastGuessesRoot", 0, -1.5f);
		var sphere = new GameObject("LED_BUTTON").AddComponent<SphereScript>();
		sphere.TheLED = Part("LED", sphere.transform, new Color(1, 1, 1));
		sphere.TheLED.AddComponent<Collider2D>().size = new Vector2(0.7f, 0.7f);
		sphere.TheLED.AddComponent<TouchMeBitch>();
		board.LED_BUTTON = Player.Prefab(sphere.gameObject);
		board.LED_BACKING = Player.Prefab(Part("LED_BACKING", null, new Color(0.2f, 0.2f, 0.2f)));
		board.GuessBack = new GameObject("GuessBack");
		Part("Correct", board.GuessBack.transform, new Color(0.2f, 0.2f, 0.2f)).AddComponent<TextMesh>();
		Player.Prefab(board.GuessBack);
		board.Colors = Colors;
		board.KeySounds = Enumerable.Range(0, 3).Select(i => new AudioClip { name = "Key" + i }).ToArray();
		board.GUITimer = Text("Timer");
		board.GUIScore = Text("Score");
		board.GUITries = Text("Tries");
		// Both handlers are attached before GenerateBoard and StartTimer run, so they are in place
		// for anything those calls set off.
		board.OnGuessesCompleted += () => Console.WriteLine("Number correct: " + board.GetNumCorrect());
		board.OnTimerTripped += () => Console.WriteLine("Time ran out");
		board.GenerateBoard(3, 15, true, 9);
		board.StartTimer();
	}

	/// <summary>Makes an object with a renderer whose bounds are its size, and a collider of that size.</summary>
	static GameObject Solid(string name, Vector3 position, Vector2 size, Color color)
	{
		var go = Part(name, null, color);
		go.transform.position = position;
		// Setting the renderer bounds from the same position and size keeps them the same as the
		// collider added next.
		go.renderer.bounds = new Bounds(position, size);
		go.AddComponent<Collider2D>().size = size;
		return go;
	}

	static GameObject Falling(string name, Color color)
	{
		var go = Solid(name, Vector3.zero, new Vector2(0.5f, 0.5f), color);
		go.AddComponent<Rigidbody2D>();
		return go;
	}

	static GameObject Sparks(string name, Transform parent)
	{
		var go = Part(name, parent, new Color(1, 0.5f, 0));
		go.AddComponent<ParticleSystem>();
		go.AddComponent<HT_SetParticleSortingLayer>().sortingLayerName = "Foreground";
		return go;
	}

	static void HatTrick()
	{
		MainCamera();
		var hat = Solid("Hat", Vector3.zero, new Vector2(1.6f, 0.5f), new Color(0.5f, 0.3f, 0.1f));
		hat.tag = "Hat";
		// The solid collider is moved up 0.25 while a narrower trigger sits 0.25 below it, giving
		// the hat a rim on top and an inner area that does not collide.
		hat.GetComponent<Collider2D>().offset = new Vector2(0, 0.25f);
		var inside = hat.AddComponent<Collider2D>();
		inside.size = new Vector2(1.2f, 0.5f);
		inside.offset = new Vector2(0, -0.25f);
		inside.isTrigger = true;
		hat.AddComponent<Rigidbody2D>().isKinematic = true;
		var score = hat.AddComponent<HT_Score>();
		score.ballValue = 10;
		score.scoreText = Text("Score");
		var controller = Place("GameController", 0, 6).gameObject.AddComponent<HT_GameController>();
		controller.hatController = hat.AddComponent<HT_HatController>();
		controller.timeLeft = 20;
		controller.dropInterval = 1;
		controller.timerText = Text("TimeLeft");
		var bomb = Falling("Bomb", new Color(0, 0, 0));
		bomb.tag = "Bomb";
		var explode = bomb.AddComponent<HT_Explode>();
		explode.explosion = Player.Prefab(Sparks("Explosion", null));
		explode.effects = new[] { Sparks("Fuse", bomb.transform).GetComponent<ParticleSystem>() };
		controller.balls = new[] { Player.Prefab(Falling("Ball", new Color(1, 1, 1))), Player.Prefab(bomb) };
		// A wide trigger strip below the play area carries HT_DestroyOnContact.
		var bottom = Place("Bottom", 0, -6.5f).gameObject.AddComponent<Collider2D>();
		bottom.size = new Vector2(20, 1);
		bottom.isTrigger = true;
		bottom.gameObject.AddComponent<HT_DestroyOnContact>();
		controller.startButton = Solid("StartButton", new Vector3(0, 2.5f, 0), new Vector2(3, 1), new Color(0, 1, 0));
		controller.startButton.AddComponent<HT_StartGame>().gameController = controller;
		// Both buttons share one position; restart starts inactive, so only the start button shows
		// at first.
		controller.restartButton = Solid("RestartButton", new Vector3(0, 2.5f, 0), new Vector2(3, 1), new Color(1, 0, 0));
		controller.restartButton.AddComponent<HT_Restart>();
		controller.restartButton.SetActive(false);
	}
}
