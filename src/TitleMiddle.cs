/*
 * Fills the title background with twelve copies of a box prefab. Run gives each copy a random
 * size, height, sweep direction and colour fade, set through its TweenPosition and TweenColor. The
 * copies are destroyed when this component is disabled. Calling Run again replaces the stored
 * references without destroying the earlier boxes.
 */
using UnityEngine;

public class TitleMiddle : MonoBehaviour
{
    public GameObject m_goBox = null;

    private GameObject[] m_goBoxs = new GameObject[12];

    // Use this for initialization
    void Awake()
    {
	}
	
    void Start()
    {
	}
	
	// Update is called once per frame
	void Update()
    {
	}

    void OnDisable()
    {
        for (int i = 0; i < m_goBoxs.Length; ++i)
        {
            // The null check covers the case where Run was never called.
            if (m_goBoxs[i] != null)
                Destroy(m_goBoxs[i]);
        }
    }

    public void Run()
    {
        for (int i = 0; i < m_goBoxs.Length; ++i)
        {
            float fSize = Random.Range(16.0f, 36.0f);
            // The integer Random.Range excludes its upper bound, so it returns -1 or 0, giving an
            // even chance of direction -1 or 1.
            int direction = Random.Range(-1, 1) >= 0 ? 1 : -1;
            float fHeight = Random.Range(-90.0f, 100.0f);
            m_goBoxs[i] = Instantiate(m_goBox) as GameObject;
            m_goBoxs[i].transform.parent = gameObject.transform;
            m_goBoxs[i].transform.localScale = new Vector3(fSize, fSize, 1);
            // The prefab must carry TweenPosition and TweenColor, or the following lines hit a
            // null reference.
            TweenPosition tp = m_goBoxs[i].GetComponent("TweenPosition") as TweenPosition;
            // Each box crosses the screen at one height. With direction -1 it moves from x = -500
            // to x = 500.
            tp.from = new Vector3(direction * 500, fHeight, 0);
            tp.to = new Vector3(-direction * 500, fHeight, 0);
            tp.duration = Random.Range(1.0f, 6.0f);
            tp.delay = Random.Range(0, 2.0f);

            TweenColor tc = m_goBoxs[i].GetComponent("TweenColor") as TweenColor;
            // Alpha starts between 0.7 and 1 and ends between 0.2 and 0.6, so every box fades as
            // its colour changes.
            tc.from = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.7f, 1.0f));
            tc.to = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.2f, 0.6f));
            tc.duration = Random.Range(0.4f, 1.2f);
        }
    }
}
