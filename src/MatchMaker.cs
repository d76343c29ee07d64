using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;


/// <summary>
/// Lists online matches and joins one with a free slot, or creates its own and keeps listing until
/// matched.
/// </summary>
public class MatchMaker : NetworkBehaviour {

	NetworkMatch networkMatch;

	bool matchCreated;
	/// <summary>
	/// Starts at ulong.MaxValue so no listed match equals it before this client creates one.
	/// </summary>
	NetworkID networkId = (NetworkID)ulong.MaxValue;
	[SyncVar]
	public bool matched;

	void Awake()
	{
		networkMatch = gameObject.AddComponent<NetworkMatch>();
	}

	void Start () {
		listMatches();
	}

	void listMatches()
	{
		// Lists from page 0 with up to 100 results, with an empty name filter.
		networkMatch.ListMatches(0, 100, "", OnMatchListReceived);
	}

	void createMatch()
	{
		int randomNumber = Random.Range (0, 99999999);
		networkMatch.CreateMatch("Game"+randomNumber, 2, true, "" , OnMatchCreated);
	}

	void OnMatchCreated(CreateMatchResponse response)
	{
		Debug.Log("Creation Success: " + response.success);

		if (response.success)
		{
			matchCreated = true;
			networkId = response.networkId;
		}
		listMatches();
	}

	void OnMatchListReceived(ListMatchResponse response)
	{
		Debug.Log("List Success: " + response.success);
		Debug.Log("List Matches: " + (response.matches != null ? response.matches.Count : 0));
		if (response.success && response.matches != null)
		{
			foreach (MatchDesc match in response.matches)
			{
				// Skips full matches and the match this client created itself.
				if (match.currentSize < 2 && match.networkId != networkId)
				{
					Debug.Log("Joining Match: " + match.networkId);
					// Set before the join answer arrives, so listing stops while joining; a failed join
					// clears it and lists again.
					matched = true;
					networkMatch.JoinMatch(match.networkId, "", OnMatchJoined);
					break;
				}
			}
		}

		// Creates at most one match and relists once it is answered, so its networkId is known;
		// polls until another client's match shows up.
		if (!matched)
		{
			if (!matchCreated)
			{
				createMatch();
			}
			else
			{
				listMatches();
			}
		}
	}

	void OnMatchJoined(JoinMatchResponse response)
	{
		Debug.Log("Matched: " + response.success);
		if (response.success)
		{
			matched = true;
		}
		else
		{
			matched = false;
			listMatches();
		}
	}

}
