/*
 * Spawned arrow that pulses its scale and slides in its chosen direction for lifeTime seconds,
 * then destroys its own game object.
 */
using DG.Tweening;
using UnityEngine;

public class ArrowAnimation : MonoBehaviour {
	public float lifeTime = 2f;
	private float killTime;
	public enum Direction
	{
		Left,
		Right,
		Up,
		Down
	}
	public Direction direction;

	void Start () {
		killTime = Time.time + lifeTime;
		transform.DOPunchScale(new Vector3(0.1f,0.1f,0.1f), lifeTime, 4, 1f);
		switch(direction){
		case Direction.Left:
			// DOLocalMoveX tweens to an absolute local x, so the arrow ends at -10 wherever it
			// started.
			transform.DOLocalMoveX(-10f,lifeTime);
			break;
		case Direction.Right:
			transform.DOLocalMoveX(10f,lifeTime);
			break;
		case Direction.Up:
			transform.DOLocalMoveY(10f,lifeTime);
			break;
		case Direction.Down:
			transform.DOLocalMoveY(-10f,lifeTime);
			break;
		}
			
	}

	void Update () {
		if(killTime<Time.time){
			Destroy(gameObject);
		}
	}
}
