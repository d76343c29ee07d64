using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking.Match;
using Xunit;

// The engine stand-in is static like Unity's.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

	public GameTests () {
		Engine.scenes = Program.scenes;
		// The tween updater then runs from the first frame of every scene.
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
	}

	// Presses the keys, steps frames of 1/60 s and returns what they printed.
	static string Run (float seconds, params KeyCode[] keys) {
		foreach (KeyCode key in keys) Engine.Press(key);
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// Round turns seconds into a whole number of frames: 1.5 s gives 90, 1/60 gives 1 and 1.95
		// gives 117.
		for (int frame = 0; frame < Math.Round(seconds * 60); frame++) Engine.Step(1 / 60f);
		Console.SetOut(console);
		return output.ToString();
	}

	// Loads the dance and runs until player 1's first turn reads keys.
	static GameManager Dance () {
		Engine.Load(0);
		Run(1.5f);
		// Find gives the first active object of that name. Load has already destroyed and swept
		// the previous test's manager, so this is the new one.
		return GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	static void Near (Vector3 expected, Vector3 actual) {
		Assert.True(Math.Abs(expected.x - actual.x) + Math.Abs(expected.y - actual.y) + Math.Abs(expected.z - actual.z) < 0.01f, expected + " != " + actual);
	}

	[Fact]
	public void PlayersTakeTurnsRepeatingTheSequenceAndAddingOneMove () {
		GameManager manager = Dance();
		string turn = Run(1.5f, KeyCode.LeftArrow);
		Assert.Contains("Player1/Body: trigger DanceLeft", turn);
		Assert.Contains("Player1: plays moo-left", turn);
		// Player 2 repeats Left and then adds Up. Player 1 repeats Left and Up and adds Down,
		// which gives the three-move dance checked below.
		Run(0.5f, KeyCode.LeftArrow);
		turn = Run(1.5f, KeyCode.UpArrow);
		Assert.Contains("Player2/Body: trigger DanceUp", turn);
		Assert.Contains("Player2: plays moo-up", turn);
		Run(0.5f, KeyCode.LeftArrow);
		Run(0.5f, KeyCode.UpArrow);
		Run(1.5f, KeyCode.DownArrow);
		Assert.Equal(new[] { KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.DownArrow }, manager.lastDance);
		Assert.Equal(3, GameObject.Find("CloudGenerator").GetComponent<CloudGenerator>().sequenceLength);
	}

	[Fact]
	public void AMoveSendsItsArrowFlyingToItsSideUntilItsLifeTimeEnds () {
		Dance();
		Run(1 / 60f, KeyCode.UpArrow);
		GameObject arrow = GameObject.Find("Arrow(Clone)");
		Assert.Equal("arrow-up", arrow.GetComponent<SpriteRenderer>().sprite.name);
		// Player1 sits at x -6.7 with no parent, so the arrow starts at x -5.2.
		Assert.Equal(GameObject.Find("Player1").transform.position.x + 1.5f, arrow.transform.position.x);
		Run(1.95f);
		Assert.InRange(arrow.transform.position.y, 9.5f, 10);
		Near(new Vector3(1, 1, 1), arrow.transform.localScale);
		// After 1 + 117 frames the arrow is still there, and after 6 more it is gone, so its end
		// falls between those frames, at about 2 s.
		Run(0.1f);
		Assert.Null(GameObject.Find("Arrow(Clone)"));
	}

	[Fact]
	public void AWrongMoveStrikesThePlayerAndRestartsTheScene () {
		Dance();
		Run(1.5f, KeyCode.LeftArrow);
		string strike = Run(0.5f, KeyCode.RightArrow);
		Assert.Equal(0, GameObject.Find("Player2").GetComponent<PlayerValues>().power);
		Assert.Contains("Player2 Lost", strike);
		Assert.Contains("Player2/Lightning: shown", strike);
		Assert.Contains("Player2/Power: text 0", strike);
		Assert.Contains("Player2/Body: hidden", strike);
		Assert.Contains("Player2/CowStruck: shown", strike);
		Assert.Contains("Player2/CowStruck: plays thunder-moo", strike);
		Assert.Contains("Player2/Lightning: hidden", strike);
		// Player1's power text is printed afresh when the scene is rebuilt. Its absence here, and
		// the reset values after 0.2 s more, place the restart between 2.9 and 3.1 s after the
		// strike run.
		Assert.DoesNotContain("Player1/Power: text 50", Run(2.9f));
		Run(0.2f);
		Assert.Equal(50, GameObject.Find("Player2").GetComponent<PlayerValues>().power);
		Assert.Empty(GameObject.Find("GameManager").GetComponent<GameManager>().lastDance);
	}

	[Fact]
	public void TheAIPlaysAnIdlePlayer2UnlessPlayer2PressedAKey () {
		GameManager manager = Dance();
		// Player 1 adds Down. With no key from Player 2 for 8.5 s, the AI takes Player 2's turn
		// and adds a second move.
		Run(1, KeyCode.DownArrow);
		string idle = Run(8.5f);
		Assert.Contains("Switching to AI", idle);
		Assert.Contains("Player2/Body: trigger DanceDown", idle);
		Assert.Equal(2, manager.lastDance.Count);
		Assert.Equal(KeyCode.DownArrow, manager.lastDance[0]);

		manager = Dance();
		// Here Player 2 repeats Down itself. Even with no further key for 8 s, no AI takes over
		// and no move is added.
		Run(1.5f, KeyCode.DownArrow);
		Run(0.5f, KeyCode.DownArrow);
		Assert.DoesNotContain("Switching to AI", Run(8));
		Assert.Single(manager.lastDance);
	}

	[Fact]
	public void EscapeOnAHumansTurnQuits () {
		Dance();
		Assert.False(Engine.quit);
		Run(0.1f, KeyCode.Escape);
		Assert.True(Engine.quit);
	}

	[Fact]
	public void EachPlayersPowerIsShown () {
		Engine.Load(0);
		string shown = Run(0.1f);
		Assert.Contains("Player1/Power: text 50", shown);
		Assert.Contains("Player2/Power: text 50", shown);
	}

	[Fact]
	public void CloudsMultiplyDarkenAndSlowAsTheSequenceGrowsAndFlyInCycles () {
		Engine.Load(0);
		Run(0.1f);
		// Reads the scene list directly, because GameObject.Find would give only the first clone.
		Func<GameObject[]> clouds = () => Engine.scene.Where(o => o.name == "Cloud(Clone)").ToArray();
		Assert.Equal(20, clouds().Length);
		CloudGenerator generator = GameObject.Find("CloudGenerator").GetComponent<CloudGenerator>();
		for (int length = 1; length <= 3; length++) {
			generator.sequenceLength = length;
			Run(0.1f);
		}
		Assert.Equal(80, clouds().Length);
		Assert.Equal(0.5f, clouds().Last().GetComponent<SpriteRenderer>().color.r, 3);
		Assert.All(clouds(), c => Assert.Equal(0.5f, c.GetComponent<cloudBehaviour>().speed));
		Assert.All(clouds(), c => Assert.True(c.transform.position.y > 2));

		Transform cloud = clouds()[0].transform;
		int nearer = 0, back = 0;
		// 1200 frames are 20 s. A frame where the first cloud's z does not fall counts as a jump
		// back; one or two of them, with the rest coming nearer, show the cycle.
		for (int frame = 0; frame < 1200; frame++) {
			float depth = cloud.position.z;
			Run(1 / 60f);
			if (cloud.position.z < depth) nearer++;
			else back++;
		}
		Assert.InRange(back, 1, 2);
		Assert.True(nearer > 1000);
	}

	[Fact]
	public void MusicPlaysAnotherClipAbout085TimesASecond () {
		Engine.Load(0);
		// 10 s are 600 frames. Only lines from the Music object count, and no clip may follow
		// itself.
		string[] plays = Run(10).Split('\n').Where(l => l.StartsWith("Music: plays")).ToArray();
		Assert.InRange(plays.Length, 9, 10);
		for (int i = 1; i < plays.Length; i++) Assert.NotEqual(plays[i - 1], plays[i]);
	}

	[Fact]
	public void TheCrowdFlipsItsSpriteEachSecondAndBobs () {
		Engine.Load(0);
		Run(0.1f);
		GameObject crowd = GameObject.Find("Crowd");
		Sprite sprite = crowd.GetComponent<SpriteRenderer>().sprite;
		List<float> heights = new List<float>();
		for (int frame = 0; frame < 60; frame++) {
			Run(1 / 60f);
			heights.Add(crowd.transform.position.y);
		}
		Assert.NotSame(sprite, crowd.GetComponent<SpriteRenderer>().sprite);
		Assert.InRange(heights.Min(), -4, -3.95f);
		Assert.InRange(heights.Max(), -3.81f, -3.799f);
	}

	[Fact]
	public void TheBasicsDemoMovesBothCubesAndBack () {
		Engine.Load(1);
		Transform a = GameObject.Find("CubeA").transform, b = GameObject.Find("CubeB").transform;
		Vector3 a0 = a.position, b0 = b.position;
		Run(1);
		Near(a0 + new Vector3(-2, 2, 0), a.position);
		Near(b0 + new Vector3(-2, 2, 0), b.position);
		Run(1);
		Near(a0, a.position);
		Near(b0, b.position);
	}

	[Fact]
	public void TheSequencesDemoRisesTurnsSquashesAndComesBack () {
		Engine.Load(2);
		Transform target = GameObject.Find("Target").transform;
		Run(1);
		Near(new Vector3(2, 2, 0), target.position);
		Near(new Vector3(0, 135, 0), target.eulerAngles);
		Near(new Vector3(1, 1, 1), target.localScale);
		Run(1);
		Near(new Vector3(4, 2, 0), target.position);
		Near(new Vector3(1, 0.2f, 1), target.localScale);
		Run(6.1f);
		Near(new Vector3(0, 0, 0), target.position);
		Near(new Vector3(0, 0, 0), target.eulerAngles);
		Near(new Vector3(1, 1, 1), target.localScale);
	}

	[Fact]
	public void TwoMachinesFindEachOthersMatch () {
		Engine.Load(3);
		string log = Run(0.2f);
		Assert.Contains(Engine.scene, o => o.GetComponent<MatchMaker>() != null && o.GetComponent<MatchMaker>().matched);
		Assert.Contains("Matched: True", log);
		string joined = Regex.Match(log, "Joining Match: (\\d+)").Groups[1].Value;
		List<MatchDesc> matches = null;
		// An empty filter matches every name, and one page of 100 holds all matches. The answer
		// comes on a later frame, hence the run before reading it.
		new GameObject("Observer").AddComponent<NetworkMatch>().ListMatches(0, 100, "", r => matches = r.matches);
		Run(0.1f);
		// NetworkID has no named values, so ToString gives the number, the same form the regex
		// captured. A size of 2 is the creator plus the machine that joined.
		Assert.Equal(2, matches.Single(m => m.networkId.ToString() == joined).currentSize);
	}

	[Fact]
	public void AFailedListOrARefusedJoinIsFollowedByAnotherList () {
		Engine.Load(3);
		// Machine3 tries the match that Machine2 has just joined.
		new GameObject("Machine3").AddComponent<MatchMaker>();
		string log = Run(1);
		Assert.Contains("List Success", log.Substring(log.IndexOf("Matched: False")));
		Assert.False(GameObject.Find("Machine3").GetComponent<MatchMaker>().matched);

		MatchMaker maker = GameObject.Find("Machine1").GetComponent<MatchMaker>();
		maker.matched = false;
		// A default ListMatchResponse has success false and matches null, which makes it a failed
		// list; a new successful list must follow within 0.1 s.
		typeof(MatchMaker).GetMethod("OnMatchListReceived", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(maker, new object[] { new ListMatchResponse() });
		Assert.Contains("List Success", Run(0.1f));
	}
}
