/// <summary>
/// One achievement: its score, and whether it has been earned (kept in ConfDataAchievement by the
/// game scene).
/// </summary>
public class AchievementItem
{
    private ConfDataAchievement m_cdAchievement;
    private int m_iID;
    private int m_iScore;

    public AchievementItem(ConfDataAchievement cdAchievement, int iID, int iScore)
    {
        m_cdAchievement = cdAchievement;
        m_iID = iID;
        m_iScore = iScore;
    }

    public int Score
    {
        get { return m_iScore; }
    }
    public bool Success
    {
        get { return m_cdAchievement.GetBool("Achievement_" + m_iID, false); }
    }
}

/// <summary>
/// The achievements, by ID from 0; the menu shows the score of those earned.
/// </summary>
public class AchievementPool
{
    // The score of each achievement, by ID.
    private static int[] m_iScores = { 10, 10, 10, 20, 20, 20, 30, 30, 50, 100 };

    private ConfDataAchievement m_cdAchievement = new ConfDataAchievement();
    private AchievementItem[] m_Items = new AchievementItem[m_iScores.Length];

    public bool Init()
    {
        m_cdAchievement.Init();
        for (int i = 0; i < m_iScores.Length; i++)
        {
            m_Items[i] = new AchievementItem(m_cdAchievement, i, m_iScores[i]);
        }
        return true;
    }

    public int GetCount()
    {
        return m_Items.Length;
    }

    public AchievementItem GetItem(int iID)
    {
        return m_Items[iID];
    }

    public int GetScore()
    {
        int iScore = 0;
        foreach (AchievementItem item in m_Items)
        {
            if (item.Success)
            {
                iScore += item.Score;
            }
        }
        return iScore;
    }
}
