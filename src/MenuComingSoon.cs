/*
 * On fade-in, shows comingSoonWorld instead of normalWorld when the selected world is the final
 * world, and does nothing if comingSoonWorld is unassigned.
 */
using UnityEngine;

public class MenuComingSoon: GuiComponent
{

	public GameObject normalWorld;

	public GameObject comingSoonWorld;

	protected override void EvFadeIn () {
		if (comingSoonWorld != null) {
			if(GameSettings.instance.selectedWorld == GameSettings.instance.finalWorld){
				normalWorld.SetActive(false);
				comingSoonWorld.SetActive(true);
			} else {
				normalWorld.SetActive(true);
				comingSoonWorld.SetActive(false);
            }
		}
	}



}
