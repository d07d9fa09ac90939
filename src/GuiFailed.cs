/*
 * On fade-in, activates the whole hierarchy and plays the plate animation.
 */
using UnityEngine;

public class GuiFailed : GuiComponent
{
    public GameObject plate;

    void Start()
    {
    }

    protected override void EvFadeIn()
    {
        gameObject.SetActiveRecursively(true);
        plate.animation.Play();
    }
}
