/*
 * Runs a level's enemy waves and falling enemy bullets from the level data chosen by the
 * "gamelevel" preference (default 2), and keeps every live enemy in one list. Update drives a step
 * value that idles at 0 until StartCreate sets it to 1. Steps 1 and 2 each spawn groups for a
 * random duration. Play then alternates between steps 3 and 4, each of which stops spawning when
 * its duration ends and moves on only once the list is empty. OnEnemyDead keeps the list and the
 * per-type counts in step, and GetAtkTarget hands out untargeted enemies.
 */
using System.Collections.Generic;
using UnityEngine;

/*
	波次生成敌人，把所有敌人存储在enemys
	game先开始后，create开始刷敌人，刷新阶段即为step变化，之后在3和4之间循环

	敌人怎么生成，生成多少，是由现在开始持续时间决定的，后两个阶段（生成时间与当前持续时间对比）决定能否停止生成

	这样关卡内的所有敌人都是在这里进行缓存管理了

*/



public class EnemySys : MonoBehaviour {

	public static EnemySys instance;

	public Transform left;
	public Transform right;

	public Transform bottomLeft;
	public Transform topRight;

	private float t;
	private float stepT;
	private float bulletT;

	private float createEnemyInterval;
	private float createBulletInterval;

	private int curStep;
	/// <summary>
	/// Whole seconds, drawn with the int overload of Random.Range, so the upper bound of each
	/// duration pair is never reached.
	/// </summary>
	private int curStepDuration;

	/// <summary>
	/// X of the previous spawn, which GetRandomGenPos uses to keep consecutive enemies apart.
	/// </summary>
	private float lastEnemyX;
	//缓存敌人
	private List<Enemy> enemys;
	/// <summary>
	/// Live enemies per moveType, checked against the step's existCount caps; keys 0 to 4 are
	/// seeded in Start and others are added on first spawn.
	/// </summary>
	private Dictionary<int, int> enemysCount;

	private GameLevelData gd;
	void Start () {
		instance = this;
		gd = ProfileMgr.instance.GetGameLevelData ( PlayerPrefs.GetInt ("gamelevel", 2));
		enemys = new List<Enemy>();
		enemysCount = new Dictionary<int, int> ();
		for (int i = 0; i < 5; i++) {
			enemysCount.Add (i, 0);
		}
		curStep = 0;
		// Step 1's duration and interval are drawn here while still at step 0, because StartCreate
		// only changes the step number.
		curStepDuration = UnityEngine.Random.Range ( gd.step1Data.duration[0],gd.step1Data.duration [1]);
		createEnemyInterval = UnityEngine.Random.Range ( gd.step1Data.createInterval[0],gd.step1Data.createInterval [1]);
		GameScene.instance.text_tip.text = "第一阶段";

		// The first bullet waits for the last entry of the interval array; later waits are drawn
		// in Update.
		createBulletInterval = gd.createBulletInterval[gd.createBulletInterval.Length-1];
	}

	void Update () {
		t += Time.deltaTime;
		stepT += Time.deltaTime;
		bulletT += Time.deltaTime;
		// Step changes are only checked when this spawn timer fires, so a step can overrun its
		// duration by up to one spawn interval.
		if (t > createEnemyInterval) {
			t = 0;
			switch (curStep) {
			case 1:
				CreateEnemyGroup (gd.step1Data);
				createEnemyInterval = UnityEngine.Random.Range ( gd.step1Data.createInterval[0],gd.step1Data.createInterval [1]);
				if (stepT > curStepDuration) {
					//持续时间已经达到一定时间，改变状态
					stepT = 0;
					curStep = 2;
					curStepDuration = UnityEngine.Random.Range ( gd.step2Data.duration[0],gd.step2Data.duration [1]);
				}
				break;
			case 2:
				CreateEnemyGroup (gd.step2Data);
				createEnemyInterval = UnityEngine.Random.Range ( gd.step2Data.createInterval[0],gd.step2Data.createInterval [1]);
				if (stepT > curStepDuration) {
					stepT = 0;
					curStep = 3;
					curStepDuration = UnityEngine.Random.Range ( gd.step3Data.duration[0],gd.step3Data.duration [1]);
				}
				break;
			case 3:
				// Once the duration is over, no groups spawn and the interval is no longer
				// redrawn, so the empty-list check repeats at the last interval until every enemy
				// is gone.
				if (stepT > curStepDuration) {
					//如果当前存在的敌人已经为0 了，进入强化模式
					if (enemys.Count == 0) {
						stepT = 0;
						curStep = 4;
						curStepDuration = UnityEngine.Random.Range ( gd.step4Data.duration[0],gd.step4Data.duration [1]);
					}

				} else {
					createEnemyInterval = UnityEngine.Random.Range ( gd.step3Data.createInterval[0],gd.step3Data.createInterval [1]);
					CreateEnemyGroup (gd.step3Data);
				}
				break;
			case 4:
				if (stepT > curStepDuration) {
					if (enemys.Count == 0) {
						stepT = 0;
						curStep = 3;
						curStepDuration = UnityEngine.Random.Range ( gd.step3Data.duration[0],gd.step3Data.duration [1]);
					}

				} else {
					createEnemyInterval = UnityEngine.Random.Range ( gd.step4Data.createInterval[0],gd.step4Data.createInterval [1]);
					CreateEnemyGroup (gd.step4Data);
				}
				break;
			default :
				break;
			}
		}

		// Bullets run on their own timer regardless of step, so they also fall during step 0,
		// before StartCreate.
		if (bulletT > createBulletInterval) {
			bulletT = 0;
			createBulletInterval = gd.createBulletInterval[UnityEngine.Random.Range(0, gd.createBulletInterval.Length-1)];
			float x = UnityEngine.Random.Range ( left.position.x ,right.position.x);
			Vector3 pos =  new Vector3 (x, left.position.y, 0);
			GameObject bullet = PrefabPool.Create ("enemy_bullet", pos, transform);
			bullet.GetComponent<EnemyBullet> ().Init (gd.enemyDamage);
		}
	}

	//生成一个敌人组
	private void CreateEnemyGroup(StepData data){
		// The +1 makes the maximum inclusive, since Random.Range with ints excludes its upper
		// bound.
		int count = UnityEngine.Random.Range ( data.enemyCount[0], data.enemyCount[1]+1);
		int n = 0;
		int tries = 0;
		//生成必定数量且有限制的
		while (n < count && tries < 10) {
			tries ++;
			//随机一种怪出来
			int rate =  UnityEngine.Random.Range(0,100);
			int type;
			// enemyRate works as rising cumulative thresholds: with {50,80,100}, a roll of 65
			// skips entry 0 and takes entry 1, or falls through to entry 2 if entry 1's type is at
			// its cap.
			for (int i = 0; i < data.enemyRate.Length; i++) {
				type = data.enemyType [i];
				if (rate < data.enemyRate [i] && enemysCount [type] < data.existCount [i]) {
					CreateEnemy (type);
					n++;
					break;
				}
			}
		}
	}

	//生成一个指定类型的敌人出来
	private void CreateEnemy(int moveType){
		//随机一个x坐标
		Vector3 pos = GetRandomGenPos();

		GameObject enemy = PrefabPool.Create ("enemy", pos, transform);
		Enemy ene = enemy.GetComponent<Enemy> ();
		// priorityMap is indexed by moveType-1, so move types count from 1.
		ene.Init(GetRandomHp (), moveType, gd , ProfileMgr.instance.proFileData.priorityMap[moveType-1]);
		enemys.Add (ene);
		if (!enemysCount.ContainsKey (moveType)) {
			enemysCount.Add (moveType, 0);
		}

		enemysCount [moveType] ++;
	}


	public void StartCreate(){
		curStep = 1;
	}

	//敌人死亡
	public void OnEnemyDead(Enemy enemy){
		// Must run once per death so the list and the per-type count stay equal to each other.
		enemys.Remove (enemy);
		enemysCount [enemy.moveType] --;
	}

	//获取一个敌人生成的坐标
	private Vector3 GetRandomGenPos(){
		int count = 0;
		float x = 0;
		float left = this.left.position.x;
		float right = this.right.position.x;
		// Redraws up to 10 times until x is at least 140 units from the last spawn; after the
		// tenth draw the last x is used even if it is closer.
		do {
			x = UnityEngine.Random.Range (left, right);
			count ++;
		} while (Mathf.Abs (x - lastEnemyX) < 140 && count < 10 );
		Vector3 pos = this.left.position;
		pos.x = x;
		lastEnemyX = x;
		return pos;
	}
	//获取一个随机HP数组，三种状态的ＨＰ
	private int[] GetRandomHp(){
		int[] hps = new int[3];
		int rate = UnityEngine.Random.Range (0, 100);
		// colorCountRate is read as cumulative thresholds for 1, 2 or 3 HP points, each dropped
		// into a random slot, so one slot can get several. With {50,80,100} a roll of 60 gives two
		// points, and a roll at or above the last threshold leaves all three slots at 0.
		if( rate < gd.colorCountRate[0]){
			//一个颜色
			hps[UnityEngine.Random.Range(0, 3)] +=1;
		}else if (rate < gd.colorCountRate[1]) {
			for (int i = 0; i < 2; i++) {
				hps[UnityEngine.Random.Range(0, 3)] +=1;
			}
		}else if (rate < gd.colorCountRate[2]) {
			for (int i = 0; i < 3; i++) {
				hps[UnityEngine.Random.Range(0, 3)] +=1;
			}
		}
		return hps;
	}

	//获取一个场景内随机位置
	public Vector3 GetRandomPos(){
		float x = UnityEngine.Random.Range(bottomLeft.position.x, topRight.position.x);
		float y = UnityEngine.Random.Range(bottomLeft.position.y, topRight.position.y);
		return new Vector3(x,y);
	}

	//获取场景横向边界
	public float[] GetXLimit(){
		return new float[2]{ left.position.x, right.position.x};
	}

	//获取攻击目标
	public Enemy GetAtkTarget(){
		// Seeds the search with the first enemy not yet claimed; if there is none, the method
		// returns null.
		Enemy atkTarget = null;
		foreach  (Enemy enemy in enemys){
			if(enemy.isTarget == false){
				atkTarget = enemy;
				break;
			}
		}
		if (enemys.Count == 0 || atkTarget == null) {
			return null;
		}
		for (int i = 0; i < enemys.Count; i++) {
			if (enemys [i].isTarget) {
				continue;
			}
			// Score is the enemy's own priority plus its move strategy's, which is raised while an
			// enemy is attacking. For example, 1+3 beats 2+0, and ties go to the lower y.
			if (enemys [i].priority + enemys [i].moveStrategy.priority > atkTarget.priority + atkTarget.moveStrategy.priority) {
				atkTarget = enemys [i];
			} else if (enemys [i].priority + enemys [i].moveStrategy.priority == atkTarget.priority + atkTarget.moveStrategy.priority) {
				//优先级相等比y坐标
				if (enemys [i].transform.position.y < atkTarget.transform.position.y) {
					atkTarget = enemys [i];
				}
			}
		}

		if (atkTarget != null) {
			// Claiming the winner makes the next call pick a different enemy until isTarget is
			// cleared elsewhere.
			atkTarget.isTarget = true;
		}
		
		return atkTarget;
	}

	//获取某类型敌人的数量
	private int GetEnemyCount(int type){
		// Counts by scanning the list instead of reading enemysCount.
		return enemys.FindAll (item => item.moveType == type).Count;
	}

}
