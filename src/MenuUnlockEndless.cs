using UnityEngine;

/// <summary>
/// The "endless unlocked" panel: shows for showTime, then ends the unlock sequence and gives the touch back.
/// </summary>
public class MenuUnlockEndless : MonoBehaviour
{
	public bool finishWorld;
	public float showTime = 3.0f;

	public void Show(bool show)
	{
		gameObject.SetActive(show);
		if (show)
		{
			if (animation)
			{
				animation.Play();
			}
			Invoke("EndSequence", showTime);
		}
	}

	void EndSequence()
	{
		MenuManager.EndlessUnlock = 0;
		gameObject.SetActive(false);
		if (finishWorld)
		{
			finishWorld = false;
			MenuManager.instance.FinishWorld();
		}
		MenuManager.instance.UnlockSequenceFinish();
		MenuManager.instance.EnableInput(true);
	}
}
