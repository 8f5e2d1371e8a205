/// <summary>
/// A number that is not kept in memory as it is: it is stored masked with its key.
/// </summary>
public class SafeNumber
{
    private int m_iKey;
    private int m_iValue;

    public SafeNumber(int iKey)
    {
        m_iKey = iKey;
        m_iValue = iKey;
    }

    public void Set(int iValue)
    {
        m_iValue = iValue ^ m_iKey;
    }

    public int Get()
    {
        return m_iValue ^ m_iKey;
    }

    public void Add(int iValue)
    {
        Set(Get() + iValue);
    }
}
