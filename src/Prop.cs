/// <summary>
/// The bought state of one store item (price types 101 to 103), saved by ConfDataGlobal as 0 or 1.
/// </summary>
public class Prop
{
    private int m_iInstall = 0;

    public void SetInstall(int iInstall)
    {
        m_iInstall = iInstall;
    }

    public void SetInstall(bool bInstall)
    {
        m_iInstall = bInstall ? 1 : 0;
    }

    public int GetInstall()
    {
        return m_iInstall;
    }

    public bool IsInstall()
    {
        return m_iInstall == 1;
    }
}

// item 101
public class PropAdGameDel : Prop
{
}

// item 102
public class PropAdAllDel : Prop
{
}

// item 103
public class PropStarAdd1 : Prop
{
}
