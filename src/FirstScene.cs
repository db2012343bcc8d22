/*
 * Touches ProfileMgr so the profile JSON loads, caps frame rate, then loads StartMenu.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class FirstScene : MonoBehaviour {
	
	void Start () {
		ProfileMgr.instance.GetWinScore ();
		Application.targetFrameRate = 30;
		SceneManager.LoadSceneAsync ("StartMenu");
	}
}
