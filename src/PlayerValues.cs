/*
 * Holds a player's power, reset to 50 when the component starts.
 */
using UnityEngine;

public class PlayerValues : MonoBehaviour {

	public int power;
	
	void Start () {
		power = 50; 
	}
}
