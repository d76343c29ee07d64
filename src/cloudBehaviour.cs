using UnityEngine;

/// <summary>
/// A cloud that flies toward the camera over totalTime seconds, then respawns with a new x target.
/// </summary>
public class cloudBehaviour : MonoBehaviour { 

	public GameObject cloud;
	public int sequenceCount;
	private float m_StartTime;
	public float speed = 4f;
	private float totalTime = 20f;
	private float xTarget;
	private float cloudSize;
	// Use this for initialization
	void Start () {
		// A random age spreads clouds across the cycle so they don't move in step.
		m_StartTime = Time.time-Random.Range(0f, totalTime);
		xTarget = Random.Range(-100f, 100f);
		cloudSize = Random.Range(1f, 8f);
	}

	// Update is called once per frame
	void Update () {
		float TimeLeft = totalTime-(Time.time-m_StartTime);
		// Respawns before TimeLeft reaches speed, so intensity never reaches 1 and no division by
		// zero occurs.
		if (TimeLeft <= speed) {
			m_StartTime = Time.time;
			xTarget = Random.Range(-100f, 100f);
			Update ();
			return;
		}
		// the lower TimeLeft is the faster it should be, but we will convert it to be easier to reason about
		float intensity = 1f / (TimeLeft / speed);
		float zPos = 2.333f+5*(intensity);
		//position will be 100 at 1 and 0 at 0
		float xPos = xTarget*(intensity);
		// TimeLeft is used as z depth, so clouds near the end of their cycle come forward.
		gameObject.transform.position = new Vector3(xPos, zPos, TimeLeft);
		float cloudSize2 = cloudSize*(intensity);
		gameObject.transform.localScale = new Vector3(cloudSize2, cloudSize2, cloudSize2);
	}
}
