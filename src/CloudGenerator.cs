/*
 * Spawns active copies of a cloud prefab and retunes every cloud's speed each frame from
 * sequenceLength, which GameManager sets to the dance length. Batches of twenty are added while
 * fewer exist than wanted, and higher painfulness darkens the new clouds.
 */
using System.Linq;
using UnityEngine;

public class CloudGenerator : MonoBehaviour {

	public GameObject cloud;
	public int sequenceLength;
	private int maxClouds = 200;
	private int numClouds = 20;
	private GameObject[] clouds;
	private float m_StartTime;
	private float xTarget;

	// Use this for initialization
	void Start () {
		clouds = new GameObject[maxClouds];
		for (int i = 0; i < numClouds; i++) {
			clouds[i] = Instantiate (cloud);
                        clouds[i].SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		int painfulness = 1 + sequenceLength;
		int localClouds = numClouds;
		// With sequenceLength 3, painfulness is 4, so 80 clouds are wanted; from sequenceLength 9
		// upward the cap of 200 applies.
		int numCloudsWanted = Mathf.Min (painfulness * 20, maxClouds);
		for (int i = 0; i < localClouds; i++) {
			if (numCloudsWanted > numClouds && localClouds < maxClouds) {
				int newCloudsNum = 20;
				for (int j = 0; j < newCloudsNum; j++) {
					GameObject incomingCloud = Instantiate (cloud);
					incomingCloud.SetActive(true);
					incomingCloud.GetComponent<cloudBehaviour> ().speed=2f;
					// Each channel is 1/sqrt(painfulness), so at painfulness 4 new clouds are
					// drawn at half brightness.
					incomingCloud.GetComponent<SpriteRenderer> ().color = new Color (1f/Mathf.Sqrt(painfulness), 1f/Mathf.Sqrt(painfulness), 1f/Mathf.Sqrt(painfulness));
					clouds [localClouds + j] = incomingCloud;
				}
				numClouds += newCloudsNum;
			}
			// Integer division steps the speed: painfulness 1 to 3 gives 2/2 = 1, and 4 to 7 gives
			// 2/4 = 0.5.
			clouds [i].GetComponent<cloudBehaviour> ().speed = 2f / Mathf.Pow(2,painfulness/4+1);

		}
	}
}
