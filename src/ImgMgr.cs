/*
 * Maps each sprite assigned in the inspector to its name and persists across scenes; duplicate
 * names would throw on Add, and unknown names return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImgMgr : MonoBehaviour {
	[SerializeField]
	private Sprite[] imgs;
	private Dictionary<string, Sprite> dic;

	public static ImgMgr instance;
	void Start () {
		instance = this;
		DontDestroyOnLoad (gameObject);
		dic = new Dictionary<string, Sprite> ();
		foreach (Sprite sp in imgs) {
			dic.Add (sp.name, sp);
		}
	}

	public Sprite Get(string spName){
		if (!dic.ContainsKey (spName)) {
			return null;
		}
		return dic[spName];
	}
}
