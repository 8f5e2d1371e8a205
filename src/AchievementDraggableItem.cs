/*
 * Shows one achievement as an icon whose sprite comes from its zero-based ID and whose tint
 * depends on whether that achievement has succeeded; clicking the icon opens a detail dialog for
 * the same ID.
 */
using UnityEngine;

public class AchievementDraggableItem : MonoBehaviour
{	
	public GameObject m_PrefabAchievementDlg;
	
	private int m_iID = -1;
	
	private static Color m_ColorDefault= new Color(0.49803922f,0.49803922f,0.49803922f,1);
	private static Color m_ColorSuccess= new Color(1f,1f,1f,1);
	
	public void OnClick()
	{
		AchievementDlg lAchievementDlg = Unitil.AddChild<AchievementDlg>(GameObject.Find("/UI Root (3D)"),m_PrefabAchievementDlg,-500);
		lAchievementDlg.Show(m_iID,false);
	}
	
	public void Init(int iID)
	{
		m_iID = iID;
		AchievementItem lAchievementItem = Conf.Instance.m_AchievementPool.GetItem(m_iID);
		UISprite lSprite = Unitil.FindChildTransformComponent<UISprite>(gameObject,"Sprite");
		// Sprite names are one-based and two digits wide: ID 0 gives Achievement01, and ID 11
		// gives Achievement12.
		lSprite.spriteName = "Achievement" + (m_iID+1).ToString("D2");
		if(lAchievementItem.Success == true)
		{
			lSprite.color = m_ColorSuccess;
		}
		else
		{
			lSprite.color = m_ColorDefault;
		}
	}
}
