// The host's part, which Unity plays in the game: the build's scene list and the frame loop.
// dotnet run --project example [dance|basics|sequences|matchmaking]
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Each name's index here is the build index of the scene at the same place in scenes; Main
	/// looks it up from the first argument, and the tests load by number (0 dance, 3 matchmaking).
	/// </summary>
	public static readonly string[] names = { "dance", "basics", "sequences", "matchmaking" };
	public static readonly Action[] scenes = { Dance, BasicsDemo, SequencesDemo, Matchmaking };
	/// <summary>
	/// Transforms whose position, rotation and scale Main prints every half second. Only the two
	/// demo scenes fill it, so the dance and matchmaking scenes print nothing here.
	/// </summary>
	static Transform[] shown = new Transform[0];

	static void Main (string[] args) {
		Engine.scenes = scenes;
		Engine.Load(args.Length > 0 ? Array.IndexOf(names, args[0]) : 0);
		Stopwatch clock = Stopwatch.StartNew();
		double last = 0, printed = 0;
		// Frames in real time until Application.Quit; arrow keys and Escape go to Input.
		while (!Engine.quit) {
			// KeyAvailable throws when input is redirected, so piped input is skipped and only
			// frames run.
			while (!Console.IsInputRedirected && Console.KeyAvailable) {
				KeyCode key;
				// A ConsoleKey converts only when its name is also a KeyCode name, as with
				// LeftArrow or Escape; any other key is dropped.
				if (Enum.TryParse(Console.ReadKey(true).Key.ToString(), out key)) Engine.Press(key);
			}
			Thread.Sleep(15);
			double now = clock.Elapsed.TotalSeconds;
			// The step is the time measured since the last frame, not the 15 ms sleep, so game
			// time keeps pace with real time even when a frame runs long.
			Engine.Step((float)(now - last));
			last = now;
			if (now - printed < 0.5) continue;
			printed = now;
			foreach (Transform t in shown) Console.WriteLine(t.gameObject.name + " position " + t.position + " rotation " + t.eulerAngles + " scale " + t.localScale);
		}
	}

	static void Dance () {
		GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
		manager.player1 = Player("Player1", -6.7f);
		manager.player2 = Player("Player2", 4);
		manager.logo = new GameObject("Logo");
		manager.cowSounds = Clips("moo-left", "moo-right", "moo-up", "moo-down");
		manager.arrows = new Sprite[] { new Sprite("arrow-left"), new Sprite("arrow-right"), new Sprite("arrow-up"), new Sprite("arrow-down") };
		// The arrow template leaves the scene before its components are added, so neither it nor
		// they ever run; only the copies made by Instantiate do.
		manager.arrowPrefab = Prefab("Arrow");
		manager.arrowPrefab.AddComponent<SpriteRenderer>();
		manager.arrowPrefab.AddComponent<ArrowAnimation>();
		// The template stays inactive: CloudGenerator activates its copies.
		GameObject cloud = Prefab("Cloud");
		cloud.SetActive(false);
		cloud.AddComponent<SpriteRenderer>();
		cloud.AddComponent<cloudBehaviour>();
		new GameObject("CloudGenerator").AddComponent<CloudGenerator>().cloud = cloud;
		GameObject music = new GameObject("Music");
		MusicLoop loop = music.AddComponent<MusicLoop>();
		loop.m_AudioSource = music.AddComponent<AudioSource>();
		loop.m_audios = Clips("beat-1", "beat-2", "beat-3", "beat-4");
		GameObject crowd = new GameObject("Crowd");
		crowd.transform.localPosition = new Vector3(0, -4);
		crowd.AddComponent<SpriteRenderer>();
		crowd.AddComponent<everySecond>().m_Sprites = new Sprite[] { new Sprite("crowd-1"), new Sprite("crowd-2") };
	}

	/// <summary>
	/// Builds one player at (x, -1) with four children. Their names matter: the engine prints each
	/// event as parent/child, such as Player2/Lightning, and the tests match those lines.
	/// </summary>
	static GameObject Player (string name, float x) {
		GameObject player = new GameObject(name);
		player.transform.localPosition = new Vector3(x, -1);
		player.AddComponent<PlayerValues>();
		player.AddComponent<AudioSource>();
		GameObject body = Child(player, "Body");
		body.AddComponent<SpriteRenderer>();
		body.AddComponent<Animator>();
		// Lightning and CowStruck start hidden. Turning them off while the scene is built prints
		// nothing, because the engine is silent during a build.
		Child(player, "Lightning").AddComponent<SpriteRenderer>().enabled = false;
		GameObject struck = Child(player, "CowStruck");
		struck.AddComponent<SpriteRenderer>().enabled = false;
		struck.AddComponent<AudioSource>().clip = new AudioClip("thunder-moo");
		GameObject power = Child(player, "Power");
		power.AddComponent<TextMesh>();
		power.AddComponent<TextUpdater>();
		return player;
	}

	static GameObject Child (GameObject parent, string name) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static GameObject Prefab (string name) {
		GameObject prefab = new GameObject(name);
		Engine.Prefab(prefab);
		return prefab;
	}

	static AudioClip[] Clips (params string[] names) { return Array.ConvertAll(names, n => new AudioClip(n)); }

	static void BasicsDemo () {
		Basics basics = new GameObject("Basics").AddComponent<Basics>();
		basics.cubeA = new GameObject("CubeA").transform;
		basics.cubeB = new GameObject("CubeB").transform;
		basics.cubeB.localPosition = new Vector3(2, 0);
		shown = new Transform[] { basics.cubeA, basics.cubeB };
	}

	static void SequencesDemo () {
		Sequences sequences = new GameObject("Sequences").AddComponent<Sequences>();
		sequences.target = new GameObject("Target").transform;
		shown = new Transform[] { sequences.target };
	}

	// Two players' machines.
	static void Matchmaking () {
		new GameObject("Machine1").AddComponent<MatchMaker>();
		new GameObject("Machine2").AddComponent<MatchMaker>();
	}
}
