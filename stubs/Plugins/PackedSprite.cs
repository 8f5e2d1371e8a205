// Stand-in for EZ GUI's PackedSprite (not available here): the animation it plays, by number.
using UnityEngine;

public class PackedSprite : MonoBehaviour
{
    public int m_iAnim = -1;

    public void PlayAnim(int iAnim)
    {
        m_iAnim = iAnim;
    }
    public void StopAnim()
    {
        m_iAnim = -1;
    }
}
