// Stand-in for Unity's old UNet matchmaking (UnityEngine.Networking) and its online service, which
// can't be had here: the service is one match list in this process, shared by every NetworkMatch,
// and its answers come on a later frame, from NetworkMatch's Update.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking {
	public class NetworkBehaviour : MonoBehaviour {}

	public class SyncVarAttribute : Attribute {}
}

namespace UnityEngine.Networking.Types {
	public enum NetworkID : ulong {}
}

namespace UnityEngine.Networking.Match {
	public class MatchDesc {
		public NetworkID networkId;
		public string name;
		public int currentSize, maxSize;
	}

	public class ListMatchResponse {
		public bool success;
		public List<MatchDesc> matches;
	}

	public class CreateMatchResponse {
		public bool success;
		public NetworkID networkId;
	}

	public class JoinMatchResponse {
		public bool success;
	}

	public class NetworkMatch : MonoBehaviour {
		static List<MatchDesc> service = new List<MatchDesc>();
		List<KeyValuePair<float, Action>> requests = new List<KeyValuePair<float, Action>>();

		public void ListMatches (int startPageNumber, int resultPageSize, string matchNameFilter, Action<ListMatchResponse> callback) {
			Later(() => callback(new ListMatchResponse { success = true,
				matches = service.Where(m => m.name.Contains(matchNameFilter)).Skip(startPageNumber * resultPageSize).Take(resultPageSize).ToList() }));
		}

		/// <summary>
		/// matchAdvertise and matchPassword are ignored, and JoinMatch ignores its password too, so
		/// every match is listed and joinable without one, unlike the Unity service.
		/// </summary>
		public void CreateMatch (string matchName, int matchSize, bool matchAdvertise, string matchPassword, Action<CreateMatchResponse> callback) {
			Later(() => {
				MatchDesc match = new MatchDesc { networkId = (NetworkID)service.Count, name = matchName, currentSize = 1, maxSize = matchSize };
				service.Add(match);
				callback(new CreateMatchResponse { success = true, networkId = match.networkId });
			});
		}

		public void JoinMatch (NetworkID netId, string matchPassword, Action<JoinMatchResponse> callback) {
			Later(() => {
				MatchDesc match = service.Find(m => m.networkId == netId);
				bool room = match != null && match.currentSize < match.maxSize;
				if (room) match.currentSize++;
				callback(new JoinMatchResponse { success = room });
			});
		}

		void Later (Action answer) { requests.Add(new KeyValuePair<float, Action>(Time.time, answer)); }

		void Update () {
			foreach (KeyValuePair<float, Action> request in requests.FindAll(r => r.Key < Time.time)) {
				requests.Remove(request);
				request.Value();
			}
		}
	}
}
