using UnityEngine;

public class Store : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// 初始化商店列表
		Conf.Instance.InitStore();
	}
	
	// Update is called once per frame
	void Update () {
		// Escape is ignored while paused or while any tip or message dialog is open.
		if ((Conf.Instance.Pause == true) || (Conf.Instance.TipCount != 0) || (Conf.Instance.MsgCount != 0)) {
			return;
		}
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnBackClick();
			return;
		}
	}
	
	public void OnBackClick() {
		Load.LoadScence(Scence.Menu);
	}
}
