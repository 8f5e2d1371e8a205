/*
 * Fills the child grid with one item per achievement in the pool, cloning each from a prefab and
 * initializing it with its index, then asks the grid to lay the items out.
 */
using UnityEngine;

public class AchievementDraggablePanel : MonoBehaviour
{	
	public GameObject m_PrefabItem;
	
	void Start()
	{	
	}
	
	public void Init()
	{
		UIGrid grid = GetComponentInChildren<UIGrid>();
		int lLen = Conf.Instance.m_AchievementPool.GetCount();
		for (int i=0;i<lLen;i++)
		{
			GameObject childGO = Object.Instantiate(m_PrefabItem) as GameObject;
			childGO.SetActive(true);
			childGO.name = "item"+i;

			// Local position and scale are reset after parenting so each clone starts at the grid
			// origin at unit scale, and the grid then places it.
			childGO.transform.parent = grid.transform;
			childGO.transform.localPosition = new Vector3(0, 0, 0);
			childGO.transform.localScale = new Vector3(1f, 1f, 1f);
			
			AchievementDraggableItem lAchievementDraggableItem  = childGO.GetComponent<AchievementDraggableItem>();
			lAchievementDraggableItem.Init(i);
		}
		// Set once after the loop so the grid arranges all new items together.
		grid.repositionNow = true;
	}
	
	void Update()
	{
	}
}
