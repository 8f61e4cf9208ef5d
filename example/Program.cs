// The start: does the engine's part. It builds each level's scene in code, runs the frames, reads commands and prints what a player sees.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static readonly string[] Levels = { "globes", "board" };

	static readonly Color[] Colors = { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(1, 0, 1) };

	public static int Main(string[] args)
	{
		if (!Load(args.FirstOrDefault()))
		{
			Console.WriteLine("usage: dotnet run --project example -- LEVEL, where LEVEL is one of: " + string.Join(", ", Levels));
			return 2;
		}
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Command(line);
		}
		return 0;
	}

	/// <summary>Registers the levels, loads the one named and runs its first frame.</summary>
	public static bool Load(string level)
	{
		Screen.width = 1080;
		Screen.height = 1920;
		Player.Levels[0] = Globes;
		Player.Levels[1] = Board;
		int index = Array.IndexOf(Levels, level);
		if (index < 0) return false;
		Application.LoadLevel(index);
		Player.Frame();
		return true;
	}

	public static void Command(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var verb = words.FirstOrDefault();
		float x = 0, y = 0;
		bool point = words.Length == 3 && Number(words[1], out x) && Number(words[2], out y);
		var label = line.Trim().Substring(Math.Min(line.Trim().Length, 6));
		var button = Player.Buttons.LastOrDefault(b => b.Item2 == label);
		if (verb == "tap" && point)
		{
			Player.Tap(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)));
			Player.Frame();
		}
		else if (verb == "move" && point)
		{
			Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
			Player.Frame();
		}
		else if (verb == "click" && button != null)
		{
			var r = button.Item1;
			Player.Tap(new Vector3(r.x + r.width / 2, Screen.height - (r.y + r.height / 2), 0));
			Player.Frame();
		}
		else if (verb == "wait" && words.Length == 2 && Number(words[1], out x))
		{
			for (int i = 0; i < Math.Round(x / Time.deltaTime); i++) Player.Frame();
		}
		else if (verb == "screen")
		{
			Print();
		}
		else
		{
			Console.WriteLine(verb == "click" ? "error: no button '" + label + "' on screen" : "error: unknown command '" + line + "' (tap X Y, click LABEL, move X Y, wait SECONDS, screen)");
		}
	}

	static bool Number(string word, out float value)
	{
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	static void Print()
	{
		foreach (var button in Player.Buttons)
		{
			Console.WriteLine("button " + button.Item2);
		}
		foreach (var go in Player.Objects)
		{
			var text = go.GetComponent<GUIText>();
			var mesh = go.GetComponent<TextMesh>();
			if (text && text.enabled && text.text != "") Console.WriteLine("text " + text.text.Replace("\n", " "));
			if (mesh) Console.WriteLine("text " + mesh.text);
			if (go.renderer) Console.WriteLine(go.name + " at " + go.transform.position + " " + go.renderer.material.color);
		}
	}

	static void MainCamera()
	{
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
		board.OnGuessesCompleted += () => Console.WriteLine("Number correct: " + board.GetNumCorrect());
		board.OnTimerTripped += () => Console.WriteLine("Time ran out");
		board.GenerateBoard(3, 15, true, 9);
		board.StartTimer();
	}
}
