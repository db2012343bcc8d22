/*
 * Movement behaviours, one object per enemy, whose MoveUpdate is called each frame to move that
 * enemy. Speeds come from the level's enemy speed arrays in hundredths, so they are divided by
 * 100. The priority field is added to the enemy's own priority when EnemySys picks attack targets.
 */
using UnityEngine;

public abstract class MoveStrategy {
	public Enemy enemy;
	public int priority;
	public abstract void MoveUpdate();
	public MoveStrategy(){}
	public MoveStrategy(Enemy enemy){
		this.enemy = enemy;
		priority = 0;
	}
}

/*
简单的向下移动策略

*/
public class MoveStrategy1 : MoveStrategy{
	private float speed;
	public MoveStrategy1(Enemy enemy): base(enemy){
		// enemy1Speed[2] is the percent chance of speed [0], otherwise [1]; for example,
		// {200,300,30} gives a 30% chance of falling at 2 units per second. The value is negated
		// below so the enemy moves downward.
		speed = UnityEngine.Random.Range (0, 100) < enemy.gameleveldata.enemy1Speed [2] ? enemy.gameleveldata.enemy1Speed [0] : enemy.gameleveldata.enemy1Speed[1];
		speed = speed / -100;
	}
	public override void MoveUpdate(){
		enemy.transform.Translate (0, speed * Time.deltaTime, 0);
	}
}

/*
随机移动到场景中一个点后，按几率攻击或停留一会，攻击变色后发射子弹，发射完重新随机移动
status--> move,pause,attack
*/
public class MoveStrategy2 : MoveStrategy{
	private float t;
	private string status;
	private Vector3 startPos;
	private Vector3 endPos;
	private float speed;
	private float duration;
	private int atkRate;

	public MoveStrategy2(Enemy enemy): base(enemy){
		
		startPos = enemy.transform.position;
		endPos = EnemySys.instance.GetRandomPos();
		speed = enemy.gameleveldata.enemy2Speed [0] / 100f;
		// duration is the travel time in seconds, so t below runs from 0 to 1 over one leg.
		duration = Vector3.Distance (startPos, endPos) / speed;
		atkRate = enemy.gameleveldata.enemy2Speed [3];
		status = "move";
	}

	public override void MoveUpdate(){
		if (status.Equals ("move")) {
			t += Time.deltaTime / duration;
			if (t < 1) {
				enemy.transform.position = Vector3.Lerp (startPos, endPos, CurveMgr.instance.fade.Evaluate(t));
			} else {
				// The next target is chosen on arrival, so after a pause or an attack the enemy
				// heads straight to it.
				startPos = enemy.transform.position;
				endPos = EnemySys.instance.GetRandomPos();
				duration = Vector3.Distance (startPos, endPos) / speed;
				t = 0;
				if (UnityEngine.Random.Range (0, 100) < atkRate) {
					status = "attack";
				} else {
					status = "pause";
				}
			}
		} else if (status.Equals ("pause")) {
			t += Time.deltaTime;
			// enemy2Speed[1] is the pause length in seconds.
			if (t > enemy.gameleveldata.enemy2Speed [1]) {
				t = 0;
				status = "move";
			}
		} else if (status.Equals ("attack")) {
			// enemy2Speed[2] is the attack wind-up in seconds, during which the body color
			// flashes.
			t += Time.deltaTime / enemy.gameleveldata.enemy2Speed [2];
			if (t < 1) {
				//攻击期间优先级高于一切
				priority = 3;
				enemy.img_body.color = Color.Lerp (Color.white, ColorMgr.instance.atk, CurveMgr.instance.flash.Evaluate (t));
			} else {
				priority = 0;
				enemy.img_body.color = Color.white;
				GameObject bullet = PrefabPool.Create ("enemy_bullet", enemy.transform.position, enemy.transform.parent);
				bullet.GetComponent<EnemyBullet> ().Init (enemy.gameleveldata.enemyDamage);
				t = 0;
				status = "move";
			}
		}
	}
}

/*
来回摇晃下落
*/
public class MoveStrategy3 : MoveStrategy{
	/// <summary>
	/// Zigzags downward: the sideways direction flips when the enemy crosses a horizontal limit or
	/// after duration seconds without reaching one, and each flip resets the timer.
	/// </summary>
	private float leftLimit;
	private float rightLimit;
	private float t;
	private int dir;
	private float speedX;
	private float speedY;
	private float duration;
	public MoveStrategy3(Enemy enemy): base(enemy){
		float[] x = EnemySys.instance.GetXLimit ();
		leftLimit = x [0];
		rightLimit = x [1];
		t = 0;
		dir = -1;

		speedX = enemy.gameleveldata.enemy3Speed [0] / 100f;
		speedY = enemy.gameleveldata.enemy3Speed [1] / -100f;
		duration = enemy.gameleveldata.enemy3Speed [2];

	}
	public override void MoveUpdate(){
		//摇动 向目标X移动
		t += Time.deltaTime;
		if (t < duration) {
			enemy.transform.Translate (speedX * dir * Time.deltaTime, speedY * Time.deltaTime, 0);

			if (dir == -1 && enemy.transform.position.x < leftLimit) {
				dir *= -1;
				t = 0;
			} else if (dir == 1 && enemy.transform.position.x > rightLimit) {
				dir *= -1;
				t = 0;
			}

		} else {
			dir *= -1;
			t = 0;
		}
	}
}
