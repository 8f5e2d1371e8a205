using UnityEngine;

/// <summary>
/// A first-visit help page of the menu: a tap marks it seen, so the next visit shows the next one.
/// </summary>
public class MenuHelp : MonoBehaviour
{
    public int m_iPage = 1;

    void OnClick()
    {
        PlayerPrefs.SetInt("Menu_" + Conf.Instance.Ver + "_Help" + m_iPage, 1);
        DestroyObject(gameObject);
    }
}
