/*
 * Shows a floating score label: Move sets its text, color and scale, then timed callbacks lift the
 * label upward, fade it and destroy it.
 */
using UnityEngine;


public class AddScore : MonoBehaviour
{
	public Color m_clrStar;
	public Color m_clrBoom;
	
	private float m_fTimeShow=0;
	
	public AddScore()
	{
	}
	
	public void Move(int iScore,bool bCrit)
	{
		UILabel label=this.GetComponent<UILabel>();
		
		if(iScore>=0)
		{
			label.text="+"+iScore.ToString();
			label.color=m_clrStar;
		}
		else
		{
			label.text=iScore.ToString();
			label.color=m_clrBoom;
		}
		if(bCrit)
		{
			base.transform.localScale=new Vector3(64.4f,45.7f,1f);
			m_fTimeShow=1f;
		}
		else
		{
			base.transform.localScale=new Vector3(46f,32.8f,1f);
			m_fTimeShow=0.8f;
		}
		
		// With bCrit the show time is 1 s, so OnMove starts at 0.15 s, the rise lasts 0.85 s and
		// the fade starts at 0.4 s. A normal hit uses 0.8 s, so the rise lasts 0.65 s and the fade
		// starts at 0.2 s.
		Invoke("OnMove",0.15f);
		Invoke("OnColor",m_fTimeShow-0.6f);
		TweenScale.Begin(base.gameObject,0.4f,new Vector3(base.transform.localScale.x,base.transform.localScale.y*1.4f,base.transform.localScale.z));
	}
	
	public void OnMove()
	{
		TweenPosition.Begin(base.gameObject,m_fTimeShow-0.15f,new Vector3(base.transform.localPosition.x,base.transform.localPosition.y+45,base.transform.localPosition.z),base.gameObject,"OnMoveFinished");
	}
	public void OnColor()
	{
		UILabel label=this.GetComponent<UILabel>();
		TweenColor.Begin(base.gameObject,0.2f,new Color(label.color.r,label.color.g,label.color.b,0.2f));
	}
	public void OnMoveFinished()
	{
		GameObject.DestroyObject(base.gameObject);
	}
}
