using UnityEngine;

/// <summary>
/// Shows the parent's power as text, refreshed each frame.
/// </summary>
public class TextUpdater : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		gameObject.GetComponent<TextMesh>().text = gameObject.GetComponentInParent<PlayerValues>().power.ToString();
	}
}
