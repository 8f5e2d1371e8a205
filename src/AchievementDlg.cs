using UnityEngine;

/// <summary>
/// The dialog of one achievement: its picture, grey until earned, and its score. A tap closes it.
/// </summary>
public class AchievementDlg : MonoBehaviour
{
    private static Color m_ColorDefault = new Color(0.49803922f, 0.49803922f, 0.49803922f, 1);
    private static Color m_ColorSuccess = new Color(1f, 1f, 1f, 1);

    public void Show(int iID, bool bNew)
    {
        Conf.Instance.AddTip();
        AchievementItem item = Conf.Instance.m_AchievementPool.GetItem(iID);
        UISprite lSprite = Unitil.FindChildTransformComponent<UISprite>(gameObject, "Sprite");
        lSprite.spriteName = "Achievement" + (iID + 1).ToString("D2");
        lSprite.color = item.Success ? m_ColorSuccess : m_ColorDefault;
        Unitil.FindChildTransformComponent<UILabel>(gameObject, "Score").text = item.Score.ToString();
    }

    public void OnClick()
    {
        DestroyObject(gameObject);
        Conf.Instance.DelTip();
    }
}
