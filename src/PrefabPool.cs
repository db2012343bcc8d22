/*
 * Static pool keyed by prefab name under Resources/Prefab. Create reactivates the first inactive
 * instance, or instantiates a new one and keeps it. Remove only deactivates an object, so it is
 * returned to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabPool : MonoBehaviour {

	private static Dictionary<string, List<GameObject>> gos;

	public static GameObject Create(string goName, Vector3 pos, Transform parent){
		if (gos == null) {
			gos = new Dictionary<string, List<GameObject>> ();
		}
		if (!gos.ContainsKey (goName)) {
			gos.Add (goName, new List<GameObject> ());
		}
		// A reactivated object keeps whatever state it had, so callers re-initialize it after
		// Create.
		foreach (GameObject go in gos[goName]) {
			if (!go.activeSelf) {
				go.SetActive (true);
				go.transform.SetParent (parent);
				go.transform.position = pos;
				return go;
			}
		}
		GameObject prefab = Resources.Load<GameObject> ("Prefab/" + goName);
		if (prefab == null) {
			print ("！不存在 ： " + goName);
		}
		GameObject copy = Instantiate( prefab , parent);
		gos [goName].Add (copy);
		copy.transform.position = pos;
		return copy;
	}

	public static void Remove(GameObject go){
		go.SetActive (false);
	}

	//切换场景时清理缓存查找表
	public static void Clear(){
		if (gos != null) {
			gos.Clear ();
		}
	}
}
