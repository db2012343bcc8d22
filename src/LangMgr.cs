/*
 * Lazy singleton that reads Resources File/Lang JSON once into a key-to-text map; a missing key is
 * logged and the key itself is returned as the text.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class LangMgr {
	private static LangMgr _instance;
	private Dictionary<string, string> dic;

	private LangMgr(){
		dic = new Dictionary<string, string> ();
		TextAsset ta = Resources.Load<TextAsset> ("File/Lang");
		JsonData jd = JsonMapper.ToObject (ta.text);
		foreach (string key in jd.Keys) {
			dic.Add (key, jd [key].ToString ());
		}
	}

	public static LangMgr instance {
		get {
			if (_instance == null) {
				_instance = new LangMgr ();
			}
			return _instance;
		}
	}

	public string Get(string key){
		if (dic.ContainsKey (key)) {
			return dic[key];
		}
		Debug.Log ("不存在键:" + key);
		return key;
	}
}
