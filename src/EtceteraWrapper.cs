using UnityEngine;

public class EtceteraWrapper
{
	// The phone's alert shows at most two buttons.
	public static void ShowAlertWithTitleMessageAndButtons(string title, string message, string[] buttons)
	{
		if(buttons.Length > 1)
			Prime31.EtceteraAndroid.showAlert(title, message, buttons[0], buttons[1]);
		else
			Prime31.EtceteraAndroid.showAlert(title, message, buttons[0]);
	}
}
