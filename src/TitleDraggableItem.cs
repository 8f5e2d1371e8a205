/*
 * One entry of the rotating title menu. Its index 1, 2 or 3 picks the Help, Start or Exit sprite.
 * Up and Down turn the index forward or back around that cycle and redraw it. A click is passed to
 * the parent panel only when the item sits at full scale.
 */
using UnityEngine;

public class TitleDraggableItem : MonoBehaviour
{
    private UISprite m_spPic = null;
    private int m_iIndex = 0;

    public int Index
    {
        get
        {
            return m_iIndex;
        }
    }

    void Awake()
    {
        // Found in Awake. A Set call made before Awake stores the index but skips the sprite
        // update.
        m_spPic = Unitil.FindChildTransformComponent<UISprite>(gameObject, "Sprite");
    }

    // Use this for initialization
    void Start()
    {
	}
	
	// Update is called once per frame
	void Update()
    {
	}

    public void OnClick()
    {
		// Only the item at scale 1 passes clicks on. Approximately allows for float error left by
		// scaling tweens.
		if (Mathf.Approximately(transform.localScale.x, 1))
		{
			TitleDraggablePanel panel = NGUITools.FindInParents<TitleDraggablePanel>(gameObject);
            panel.OnClick();
        }
    }

    public void Set(int iIndex)
    {
        this.m_iIndex = iIndex;
        if (m_spPic == null) return;
        // For an index outside 1 to 3, the old sprite name stays, but MakePixelPerfect still runs.
        if (this.m_iIndex == 1)
        {
            m_spPic.spriteName = "MenuHelp";
        }
        else if (this.m_iIndex == 2)
        {
            m_spPic.spriteName = "MenuStart";
        }
        else if (this.m_iIndex == 3)
        {
            m_spPic.spriteName = "MenuExit";
        }
        m_spPic.MakePixelPerfect();
    }

    public void Up(int iIndex)
    {
        // Cycles 1→2→3→1, so Up(3) gives 1 and shows MenuHelp. Any other value leaves the stored
        // index unchanged.
        if (iIndex == 1)
        {
            m_iIndex = 2;
        }
        else if (iIndex == 2)
        {
            m_iIndex = 3;
        }
        else if (iIndex == 3)
        {
            m_iIndex = 1;
        }
        Set(m_iIndex);
    }

    public void Down(int iIndex)
    {
        // The argument is stored first, so unlike Up, a value outside 1 to 3 is kept as given.
        // Otherwise it cycles 1→3, 2→1, 3→2.
        m_iIndex = iIndex;
        if (iIndex == 1)
        {
            m_iIndex = 3;
        }
        else if (iIndex == 2)
        {
            m_iIndex = 1;
        }
        else if (iIndex == 3)
        {
            m_iIndex = 2;
        }
        Set(m_iIndex);
    }
}
