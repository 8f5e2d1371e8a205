/*
 * Forwards the splash-finished event to the root UI object through SendMessage.
 */
using UnityEngine;

public class Splash : MonoBehaviour
{
    public void OnSplashFinished ()
	{
		GameObject.Find ("UI Root (3D)").SendMessage("OnSplashFinished");
    }        
}
