/*
 * Sound singleton that creates its own object on first access if none exists and survives scene
 * loads. Effects reuse any idle AudioSource or add another, and background music uses one looping
 * source. The effect switch is stored as 1 or -1 in the "sound" preference.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundMgr : MonoBehaviour {

	private static SoundMgr _instance;
	private List<AudioSource> audioSources;
	public AudioSource bgm;

	public static SoundMgr instance{
		get {
			if (_instance == null) {
				GameObject go = new GameObject ("soundMgr");
				_instance = go.AddComponent<SoundMgr> ();
			}
			return _instance;
		}
	}

	private int _isOn;
	public int IsOn{
		get {
			// Any value other than 1 or -1, including the initial 0, triggers a reload from
			// preferences.
			if (_isOn != 1 && _isOn != -1) {
				_isOn = PlayerPrefs.GetInt ("sound", 1);
			}
			return _isOn;
		}
		set {
			_isOn = value;
			PlayerPrefs.SetInt ("sound", value);
		}
	}

	void Start () {
		_instance = this;
		DontDestroyOnLoad (gameObject);
	}

	public void PlaySound(string clipName){
		if (IsOn == -1) {
			return;
		}
		if (audioSources == null) {
			audioSources = new List<AudioSource> ();
		}
		AudioSource source = null;
		foreach (AudioSource item in audioSources) {
			if (!item.isPlaying) {
				source = item;
				break;
			}
		}
		if (source == null) {
			source = gameObject.AddComponent<AudioSource> ();
			audioSources.Add (source);
		}

		// The clip is loaded only when the reused source holds a different one.
		if (source.clip != null && source.clip.name == clipName ) {
			source.Play ();
			return;
		}
			source.clip = Resources.Load<AudioClip>("Sound/" + clipName);
			source.Play ();
	}

	//控制背景音乐开关
	public void UpdateBgm(int isOn){
		if (isOn == 1) {
			PlayBgm ();
		} else {
			CloseBgm ();
		}
	}

	private void PlayBgm(){
		if (bgm == null) {
			bgm = gameObject.AddComponent<AudioSource> ();
			bgm.clip = Resources.Load<AudioClip> ("Sound/LightLatt");
			bgm.loop = true;
		}
		bgm.Play ();
	}

	private void CloseBgm(){
		if (bgm == null) {
			return;
		}
		// Pausing instead of stopping lets PlayBgm resume from the same point.
		bgm.Pause ();
	}
}
