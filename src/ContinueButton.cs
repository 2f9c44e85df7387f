/*
 * Continue button whose handler asks the assigned SceneSwitch for the choose menu scene.
 */
using UnityEngine;
public class ContinueButton : MonoBehaviour
{
	public SceneSwitch sceneSwitch;
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	public void continuePressed()
	{
		sceneSwitch.switchToScene(SceneSwitch.chooseMenu);
	}
}
