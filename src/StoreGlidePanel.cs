/*
 * Drives a paged store view. A category button resets the tiles, highlights itself and starts
 * StorePool.Init on this component. The pool then sends GetStoreSuccess back here, and that fills
 * the first page. Left and Right move m_iPos by one page of tiles and refresh each tile with its
 * pool index. InitPage then recomputes the page labels and the arrow visibility. A tile click
 * opens a Buy dialog only for a tile whose loading has finished.
 */
using UnityEngine;
using System;

public class StoreGlidePanel : MonoBehaviour {
	public GameObject m_PrefabServerTip;
	public GameObject m_PrefabBuy;
	public StoreGlideItem[] m_Items;
	public UISlicedSprite m_usType1;
	public UISlicedSprite m_usType2;
	public UISlicedSprite m_usType3;
    public UISlicedSprite m_usType4;

	/// <summary>
	/// Highlight color for the selected category button; the other buttons use m_ColorNormal.
	/// </summary>
	static private Color m_ColorChoise = new Color (0.6f, 1.0f, 0.2f, 1.0f);
	static private Color m_ColorNormal = new Color (1.0f, 1.0f, 1.0f, 1.0f);

	private StorePool m_StorePool;
	private UILabel m_ulPage1;
	private UILabel m_ulPage2;
	private GameObject m_goLeft;
	private GameObject m_goRight;
	
	/// <summary>
	/// Pool index of the first tile on the current page. It starts at 0 and moves only in steps of
	/// m_Items.Length.
	/// </summary>
	private int m_iPos;
	
	/// <summary>
	/// These lookups by absolute path need the UI hierarchy to exist when Start runs. Category 0 is
	/// then loaded by default.
	/// </summary>
	void Start ()
	{
		m_StorePool = Unitil.FindComponent<StorePool> ("/UI Root (3D)");
		m_ulPage1 = Unitil.FindComponent<UILabel> ("/UI Root (3D)/Panel/Page1");
		m_ulPage2 = Unitil.FindComponent<UILabel> ("/UI Root (3D)/Panel/Page2");		
		m_goLeft = GameObject.Find ("/UI Root (3D)/Panel/Left");
		m_goRight = GameObject.Find ("/UI Root (3D)/Panel/Right");

		OnType1Click ();
	}

	/// <summary>
	/// The four category handlers differ only in the category passed to Init and the button they
	/// highlight. The page labels read 0 until the load succeeds.
	/// </summary>
	public void OnType1Click()
	{
		m_ulPage1.text = "0";
		m_ulPage2.text = "0";
		
		for (int i=0;i<m_Items.Length;i++)
		{
			StoreGlideItem m = m_Items[i];
			m.Init();
		}

		// The coroutine is started on this panel rather than on the pool.
		StartCoroutine(m_StorePool.Init(0));

		m_usType1.color = m_ColorChoise;
		m_usType2.color = m_ColorNormal;
		m_usType3.color = m_ColorNormal;
        m_usType4.color = m_ColorNormal;
    }

	public void OnType2Click()
	{
		m_ulPage1.text = "0";
		m_ulPage2.text = "0";
		
		for (int i=0;i<m_Items.Length;i++)
		{
			StoreGlideItem m = m_Items[i];
			m.Init();
		}
		
		StartCoroutine(m_StorePool.Init(1));
		
		m_usType1.color = m_ColorNormal;
		m_usType2.color = m_ColorChoise;
		m_usType3.color = m_ColorNormal;
        m_usType4.color = m_ColorNormal;
    }

	public void OnType3Click()
	{
		m_ulPage1.text = "0";
		m_ulPage2.text = "0";
		
		for (int i=0;i<m_Items.Length;i++)
		{
			StoreGlideItem m = m_Items[i];
			m.Init();
		}
		
		StartCoroutine(m_StorePool.Init(2));
		
		m_usType3.color = m_ColorChoise;
		m_usType1.color = m_ColorNormal;
        m_usType2.color = m_ColorNormal;
        m_usType4.color = m_ColorNormal;
    }

    public void OnType4Click()
    {
        m_ulPage1.text = "0";
        m_ulPage2.text = "0";

        for (int i = 0; i < m_Items.Length; i++)
        {
            StoreGlideItem m = m_Items[i];
            m.Init();
        }

        StartCoroutine(m_StorePool.Init(3));

        m_usType4.color = m_ColorChoise;
        m_usType1.color = m_ColorNormal;
        m_usType2.color = m_ColorNormal;
        m_usType3.color = m_ColorNormal;
    }

    /// <summary>
    /// A click does nothing until the tile's download has finished. The Buy dialog is added as a
    /// child of the pool's object.
    /// </summary>
    public void OnItem0Click()
	{

		StoreGlideItem m = m_Items[0];

		if (!m.InitSucess)
		{
			return;
		}

		Buy b = Unitil.AddChild<Buy>(m_StorePool.gameObject, m_PrefabBuy, -500);
		StartCoroutine(b.Show(m));
	}

	/// <summary>
	/// Each handler hard-codes its tile index, so a click on tile N needs m_Items to have more than
	/// N entries.
	/// </summary>
	public void OnItem1Click()
	{		
		StoreGlideItem m = m_Items[1];
		if (!m.InitSucess)
		{
			return;
		}
		Buy b = Unitil.AddChild<Buy>(m_StorePool.gameObject, m_PrefabBuy, -500);
		StartCoroutine(b.Show(m));
	}

	public void OnItem2Click()
	{
		
		StoreGlideItem m = m_Items[2];
		if (!m.InitSucess)
		{
			return;
		}
		Buy b = Unitil.AddChild<Buy>(m_StorePool.gameObject, m_PrefabBuy, -500);
		StartCoroutine(b.Show(m));
	}

	public void OnItem3Click()
	{		
		StoreGlideItem m = m_Items[3];
		if (!m.InitSucess)
		{
			return;
		}
		Buy b = Unitil.AddChild<Buy>(m_StorePool.gameObject, m_PrefabBuy, -500);
		StartCoroutine(b.Show(m));
	}

	public void OnItem4Click()
	{
		StoreGlideItem m = m_Items[4];
		if (!m.InitSucess)
		{
			return;
		}
		Buy b = Unitil.AddChild<Buy>(m_StorePool.gameObject, m_PrefabBuy, -500);
		StartCoroutine(b.Show(m));
	}

	public void OnItem5Click()
	{
		StoreGlideItem m = m_Items[5];
		if (!m.InitSucess)
		{
			return;
		}
		Buy b = Unitil.AddChild<Buy>(m_StorePool.gameObject, m_PrefabBuy, -500);
		StartCoroutine(b.Show(m));
	}

	/// <summary>
	/// Reached through StorePool's SendMessage after a successful load; it always returns to the
	/// first page.
	/// </summary>
	public void GetStoreSuccess()
	{
		m_iPos = 0;
		for (int i=0;i<m_Items.Length;i++)
		{
			StoreGlideItem m = m_Items[i];
			// Tile i shows pool entry i + m_iPos.
			m.Refurbish(i + m_iPos);
		}
		
		InitPage();

		// The ad tip shows at most once: the flag is cleared before the text is read, and nothing
		// appears when the text stored for this version is empty.
		if (Conf.Instance.AdTip)
		{
			Conf.Instance.AdTip = false;
			// The stored text is keyed by game version.
			string strName = "WebService_" + Conf.Instance.Ver + "_AD";
			string strAD = PlayerPrefs.GetString(strName,String.Empty);
			if (strAD.Length > 0)
			{
				ServerTip c = Unitil.AddChild<ServerTip>(m_StorePool.gameObject, m_PrefabServerTip, -800);
				StartCoroutine(c.Show(strAD));
			}
		}
	}


	/// <summary>
	/// Goes back one page. From m_iPos 0 the result is negative and nothing changes.
	/// </summary>
	public void Left()
	{
		int iPos = m_iPos - m_Items.Length;

		if (iPos < 0)
		{
			return;
		}
		// Catches an empty m_Items, where the step is zero and the position can't move.
		if (m_iPos == iPos)
		{
			return;
		}
		m_iPos = iPos;
		
		for (int i=0;i<m_Items.Length;i++)
		{
			StoreGlideItem m = m_Items[i];
			m.Refurbish(i + m_iPos);
		}
		
		InitPage();
	}

	/// <summary>
	/// Goes forward one page only if that page's first index is inside the pool. With 6 tiles and
	/// 13 entries: 0 goes to 6, then to 12, and then 18 &gt;= 13 stops.
	/// </summary>
	public void Right()
	{
		int iPos = m_iPos + m_Items.Length ;
		if (iPos >= m_StorePool.Count())
		{
			return;
		}
		if (m_iPos == iPos)
		{
			return;
		}

		m_iPos = iPos;
		
		for (int i=0;i<m_Items.Length;i++)
		{
			StoreGlideItem m = m_Items[i];
			m.Refurbish(i + m_iPos);
		}

		InitPage();
	}

	/// <summary>
	/// Page numbers start at 1 and the total rounds up. With 13 entries on 6 tiles, 13/6 = 2 and
	/// the remainder 1 adds one, giving 3 pages. m_iPos 12 is page 12/6+1 = 3, so the right arrow
	/// hides.
	/// </summary>
	private void InitPage()
	{
		// An empty pool shows 0 of 0 and hides both arrows.
		if (m_StorePool.Count() == 0)
		{
			m_ulPage1.text = "0";
			m_ulPage2.text = "0";
			m_goLeft.SetActiveRecursively(false);
			m_goRight.SetActiveRecursively(false);
			return;
		}

		int iPage1 = m_iPos / m_Items.Length + 1;

		
		int iMod = m_StorePool.Count () % m_Items.Length;
		int iDiv = m_StorePool.Count () / m_Items.Length;
		int iAdd = 0;
		if(iMod != 0) iAdd = 1;

		int iPage2 = iDiv + iAdd;

		m_ulPage1.text = iPage1.ToString();
		m_ulPage2.text = iPage2.ToString();

		bool bLeft = true;
		bool bRight = true;

		// With a single page, both checks hold and both arrows hide.
		if (iPage1 == 1)
		{
			bLeft = false;
		}
		if (iPage1 == iPage2)
		{
			bRight = false;
		}
		m_goLeft.SetActiveRecursively(bLeft);
		m_goRight.SetActiveRecursively(bRight);
		
	}
}
