/*
 * Plays a random clip from m_audios whenever the truncated value of Time.time × 0.85 changes,
 * roughly every 1.18 seconds.
 */
using UnityEngine;

public class MusicLoop : MonoBehaviour {

	public AudioClip[] m_audios;
	public AudioSource m_AudioSource;

	public long currentSound;

	// Use this for initialization
	void Start () {
		Debug.Log (m_AudioSource);
	}

	public long lastTime = -1;

	void Update () {
		long intended = (long)(Time.time*0.85);
		if (intended % 1 == 0 && intended != lastTime) {
			// Steps 1 to Length-2 places before wrapping, so the same clip never plays twice in a
			// row.
			currentSound = currentSound + 1 + (int)((m_audios.Length - 2) * Random.Range(0f, 0.99f));
			currentSound = currentSound % m_audios.Length;
			m_AudioSource.PlayOneShot (m_audios [currentSound]);
		}
		lastTime = intended;
	}
}
