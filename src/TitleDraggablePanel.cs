using UnityEngine;

/// <summary>
/// The title's menu wheel: three fixed entries, the centred one at scale 1. A swipe turns every
/// entry; a tap on the centred one runs Title's handler for its index.
/// </summary>
public class TitleDraggablePanel : MonoBehaviour
{
    private TitleDraggableItem[] m_Items;
    private bool m_bInit = false;

    // Help, Start and Exit, with Start in the centre.
    public void Init()
    {
        m_Items = GetComponentsInChildren<TitleDraggableItem>();
        for (int i = 0; i < m_Items.Length; i++)
        {
            m_Items[i].Set(i + 1);
        }
        m_bInit = true;
    }

    public void Uninit()
    {
        m_bInit = false;
    }

    // A swipe to the left brings the next entry to the centre.
    void OnDrag(Vector2 delta)
    {
        if (!m_bInit)
        {
            return;
        }
        foreach (TitleDraggableItem item in m_Items)
        {
            if (delta.x < 0)
            {
                item.Up(item.Index);
            }
            else
            {
                item.Down(item.Index);
            }
        }
    }

    public void OnClick()
    {
        if (!m_bInit)
        {
            return;
        }
        Title title = Unitil.FindComponent<Title>("/UI Root (3D)");
        foreach (TitleDraggableItem item in m_Items)
        {
            if (!Mathf.Approximately(item.transform.localScale.x, 1))
            {
                continue;
            }
            if (item.Index == 1)
            {
                title.OnMenuHelpClick();
            }
            else if (item.Index == 2)
            {
                title.OnMenuStartClick();
            }
            else if (item.Index == 3)
            {
                title.OnMenuExitClick();
            }
        }
    }
}
