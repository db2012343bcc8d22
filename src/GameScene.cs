/*
 * Sets up one play session and links the enemy system, defence system, sounds and pause menu. The
 * Start coroutine clears the prefab pool, restores time scale, and builds the defence library. On
 * the first run only, it fades in the story text and shows a tip. It then fades out the black
 * cover, and only after that calls StartCreate to begin enemy waves. The pause handlers set time
 * scale to 0 and back to 1, so any tween or fade that must run while paused uses unscaled time.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/*
SceneStart运行流程（游戏开始）：
字幕介绍（有高亮），背景变亮
devsys创建炮台，敌人生波开始，等到EnemySys 阶段1  到阶段4



*/

public class GameScene : MonoBehaviour {

	public Text text_tip;
	public Text text_story;
	private Color tipColor;
	public static GameScene instance;
	public GameObject winResult;
	public GameObject winConfig;
	public Text text_sound;
	public Text text_bgm;
	public DefSys defSys;
	public EnemySys enemySys;
	public CanvasGroup imgblack;
	public int useShape;

	public float gametime;

	IEnumerator  Start () {
		instance = this;
		// Pooled objects from an earlier scene load are gone, so the pool lists are emptied before
		// any Create call here.
		PrefabPool.Clear ();
		// Returning to the menu from pause leaves time scale at 0, so it is reset on entry.
		Time.timeScale = 1;
		IgnoreTheCollision ();
		tipColor = text_tip.color;
		useShape = PlayerPrefs.GetInt ("useshape", -1);
		defSys.CreateLib ();
		SoundMgr.instance.UpdateBgm (PlayerPrefs.GetInt ("bgm", 1));

		Color color_text = new Color (1, 1, 1, 0);
		float t = 0; 
		imgblack.gameObject.SetActive (true);
		if (PlayerPrefs.GetInt ("isFirst", 0) == 0) {
			int year = int.Parse( System.DateTime.Now.ToString ("yyyy,MM,dd").Split (',')[0]);
			// The localized story text receives the current year plus 10 as its format argument.
			text_story.text = string.Format( LangMgr.instance.Get ("故事背景"), year+10);
			text_story.gameObject.SetActive (true);
			while (t < 1) {
				t += Time.deltaTime / 1;
				text_story.color = Color.Lerp (color_text, Color.white, t);
				yield return null;
			}

			yield return new WaitForSeconds (3);
			ShowTip ("拖动导弹完成释放", 5);
			PlayerPrefs.SetInt ("isFirst", 1);
		}


		t = 1;
		//黑幕在0.5秒内淡出后进入第一关
		while (t > 0) {
			t -= Time.deltaTime / 0.5f;
			imgblack.alpha = t;
			yield return null;
		}
		text_story.gameObject.SetActive (false);
		imgblack.gameObject.SetActive (false);
		enemySys.StartCreate ();
	}


	void Update () {
		gametime += Time.deltaTime;
	}


	public void GameOver(){
		GetComponent<Canvas> ().sortingOrder = 10;
		winResult.SetActive (true);
	}

	public void ShowTip(string cont, float duration = 5){
		text_tip.text = cont;
		text_tip.gameObject.SetActive (true);
		// Kills any running fade first, so a new tip restarts from the stored color instead of
		// finishing an older tween.
		text_tip.DOKill();
		text_tip.color = tipColor;
		Tweener tw = text_tip.DOFade (1, duration);
		tw.SetEase (CurveMgr.instance.back);
		tw.onComplete = delegate() {
			text_tip.gameObject.SetActive (false);
		};
	}

	//暂停按钮
	public void ClickBtnConfig(){
		SoundMgr.instance.PlaySound ("btn_1");
		Time.timeScale = 0;
		GetComponent<Canvas> ().sortingOrder = 10;
		// Sound states are 1 or -1, so the lookup keys end in "1" or "-1".
		text_sound.text = LangMgr.instance.Get( "音效" + SoundMgr.instance.IsOn);
		text_bgm.text = LangMgr.instance.Get("音乐" + PlayerPrefs.GetInt ("bgm", 1));
		winConfig.SetActive (true);
		winConfig.transform.localScale = new Vector3 (1.1f, 1.1f, 1);
		Tweener t = winConfig.transform.DOScale (1, 0.2f);
		// Runs on unscaled time, because time scale was just set to 0.
		t.SetUpdate (true);
	}

	//暂停界面的继续按钮
	public void ClickBtnContinue(){
		SoundMgr.instance.PlaySound ("btn_1");
		// Time scale is restored before the fade, so the 0.2 s fade runs on normal scaled time.
		Time.timeScale = 1;
		GetComponent<Canvas> ().sortingOrder = -2;
		CanvasGroup cg = winConfig.GetComponent<CanvasGroup> ();
		Tweener t1 = cg.DOFade (0, 0.2f);
		t1.onComplete = delegate() {
			winConfig.SetActive (false);
			cg.alpha = 1;
		};
	}
	//音效
	public void ClickBtnSound(){
		// Multiplying by -1 flips between 1 and -1.
		int s = SoundMgr.instance.IsOn * -1;
		SoundMgr.instance.IsOn = s;
		text_sound.text = LangMgr.instance.Get("音效" + s);
		SoundMgr.instance.PlaySound ("btn_1");
	}
	//背景音乐
	public void ClickBtnBgm(){
		SoundMgr.instance.PlaySound ("btn_1");
		int s = PlayerPrefs.GetInt ("bgm", 1);
		s = s * -1;
		PlayerPrefs.SetInt ("bgm", s);
		text_bgm.text = LangMgr.instance.Get("音乐" + s);
		SoundMgr.instance.UpdateBgm (s);
	}
	//从暂停界面退出
	public void ClickBtnReturn_Config(){
		SoundMgr.instance.PlaySound ("btn_1");
		SoundMgr.instance.UpdateBgm (-1);
		DefSys.instance.SaveScore ();
		StartCoroutine (ReturnToStartMenu ());
	}

	private IEnumerator ReturnToStartMenu(){
		imgblack.gameObject.SetActive (true);
		float t = 0;
		while (t < 1) {
			// Uses unscaled time, because this can start from the pause menu while time scale is
			// 0.
			t += Time.unscaledDeltaTime / 0.2f;
			imgblack.alpha = t;
			yield return null;
		}
		imgblack.alpha = 1;
		SceneManager.LoadScene ("StartMenu");
	}
	//退出
	public void ClicBtnExit(){
		DefSys.instance.SaveScore ();
		SoundMgr.instance.PlaySound ("btn_1");
		Application.Quit ();
	}

	private void IgnoreTheCollision(){
		Physics2D.IgnoreLayerCollision (8, 8);
		Physics2D.IgnoreLayerCollision (8, 9);
		Physics2D.IgnoreLayerCollision (10, 11);
	}
}
