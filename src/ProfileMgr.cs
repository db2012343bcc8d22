/*
 * Lazy singleton that deserializes Resources File/ProFile JSON into ProFileData with LitJson's
 * typed mapping on first access, so field names must match the JSON keys. Each lookup scans its
 * array and returns the first entry whose id or level matches, or null if none does.
 */
using LitJson;
using UnityEngine;

public class ProfileMgr {

	private static ProfileMgr _instance;

	public ProFileData proFileData;

	private ProfileMgr(){
		TextAsset ta = Resources.Load<TextAsset> ("File/ProFile");
		proFileData = JsonMapper.ToObject<ProFileData> (ta.text);
	}

	public static ProfileMgr instance {
		get {
			if (_instance == null) {
				_instance = new ProfileMgr ();
			}
			return _instance;
		}
	}



	public BulletData GetBulletData(int id){
		for (int i = 0; i < proFileData.bullets.Length; i++) {
			if (proFileData.bullets [i].id == id) {
				return proFileData.bullets [i];
			}
		}
		return null;
	}

	public EnemyData GetEnemyData(int id){
		for (int i = 0; i < proFileData.enemys.Length; i++) {
			if (proFileData.enemys [i].id == id) {
				return proFileData.enemys [i];
			}
		}
		return null;
	}

	public GameLevelData GetGameLevelData(int gamelevel){
		foreach (GameLevelData gld in proFileData.gamelevelDatas) {
			if(gld.gamelevel == gamelevel){
				return gld;
			}
		}
		return null;
	}

	public int GetWinScore(){
		return proFileData.winscore;
	}
}


public class ProFileData{
	public int winscore;
	/// <summary>
	/// Indexed by enemy moveType minus 1.
	/// </summary>
	public int[] priorityMap;
	public GameLevelData[] gamelevelDatas;
	public BulletData[] bullets;
	public EnemyData[] enemys;
}

public class BulletData{
	//type，id，cost,atk,spd,cd,img,fenglie,zhuizong,jiansu,chuantou
	public string name;
	public int id;
	public int cost;
	public int[] atk;
	public float spd;
	public float cd;
	public string img;
	public bool fenglie;
	public bool zhuizong;
	public bool jiansu;
	public bool chuantou;
}

public class EnemyData{
	//id,hp1,hp2,hp3,atk,spd,rwsp,score,color
	//objname,movetype,duration
	public string name;
	public int id;
	public int hp1;
	public int hp2;
	public int hp3;
	public int atk;
	public float spd;
	public int rwsp;
	public int score;
	public int[] color;
	public int movetype;
	public int duration;
}


public class GameLevelData{
	public int gamelevel;
	/// <summary>
	/// Pairs such as the StepData duration and interval arrays are [min, max] bounds for
	/// Random.Range. createBulletInterval is instead a list of candidate waits.
	/// </summary>
	public int[] createEnemyInterval;
	public int[] createBulletInterval;
	public StepData step1Data;
	public StepData step2Data;
	public StepData step3Data;
	public StepData step4Data;
	public int singleRwScore;
	public int singleRwSp;
	/// <summary>
	/// Cumulative percent thresholds for rolling 1, 2 or 3 HP points.
	/// </summary>
	public int[] colorCountRate;
	public int[] bullets;
	public int maxHp;
	public int maxSp;
	public int[] restoreSp;
	public int cureHpCost;
	public int cureHpVal;
	public int enemyDamage;
	public int[] enemy1Speed;
	/// <summary>
	/// Read as move speed, pause seconds, attack wind-up seconds, and attack percent chance.
	/// </summary>
	public int[] enemy2Speed;
	public int[] enemy3Speed;
}

public class StepData{
	/// <summary>
	/// enemyType, enemyRate and existCount are parallel arrays read with the same index.
	/// enemyCount, duration and createInterval are [min, max] pairs.
	/// </summary>
	public int[] enemyType;
	public int[] enemyRate;
	public int[] existCount;
	public int[] enemyCount;
	public int[] duration;
	public int[] createInterval;
}
