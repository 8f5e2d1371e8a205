/*
 * Shows an image cached under the temp path in a tip panel and counts it as an open tip. A missing
 * file or load error closes it at once; Hide destroys the panel and releases the count.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class ServerTip : MonoBehaviour {
	public IEnumerator Show(string strFile) {
		Conf.Instance.AddTip();
		string strLocalFile = Conf.Instance.m_ConfAndroid.TempPath + strFile;
		if (File.Exists(strLocalFile) == false) {
			Hide();
			yield break;
		}
		WWW www = NGUITools.OpenURL("file://" + strLocalFile);
		while (!www.isDone) yield return 0;
		if (!string.IsNullOrEmpty(www.error)) {
			Hide();
			yield break;
		}
		UITexture utTip = Unitil.FindChildTransformComponent<UITexture>(this.gameObject, "Tip");
		Unitil.ReTexturePer(utTip, www.texture, new Color(1, 1, 1), 1, 1);
	}

	public void OnHideClick() {
		Hide();
	}
	
	public void Hide() {
        DestroyObject(gameObject);
		Conf.Instance.DelTip();
	}
}
