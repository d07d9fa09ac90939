/*
 * Shows the end-of-level message and picks one of several panels on fade-in. The first set flag
 * wins, in this order: buy full, out of credits, coming soon, then an unlocked world. The first
 * three flags are cleared when their panel is shown. The out-of-credits panel waits for a rewarded
 * ad to launch, then listens for a skip, a failure or a credit change. Any of these drops every
 * handler and tells the menu that credits were refilled.
 */
using UnityEngine;

public class GuiCongratulations : GuiComponent
{
    public GameObject pivot;
    public TextMesh unlockWorldNameText;
    public TextMesh unlockEndlessNameText;

    public GameObject unlockWorld;
    public GameObject unlockEndless;
    public GameObject unlockComingSoon;
    public GameObject unlockBuyFull;
    public GameObject unlockOutOfCredits;

    public Renderer worldIcon;
    public Renderer endlessIcon;
    public Renderer comingSoonIcon;
    public Renderer buyFullIconL;
    public Renderer buyFullIconR;

    public CustomAudioSource _AudienceHappy;
    public Animation slideAnimation;

    protected override void OnDestroy()
    {
        // Static events would otherwise keep calling into a destroyed component; removing a
        // handler that was never added does nothing.
        CreditsManager.EventCreditsChanged -= EvCreditsChanged;
        IDRewardedAdsManager.EventRewardedAdDidSkipped -= this.EvRewardedAdDidSkipped;
        IDRewardedAdsManager.EventRewardedAdDidFailed -= this.EvRewardedAdDidFailed;
        CreditsManager.EventRewardedAdLaunched -= this.EvRewardedAdLaunched;
        base.OnDestroy();
    }

    protected override void EvFadeIn()
    {
        // Every panel is hidden first so a panel left active from an earlier showing does not
        // overlap the one chosen below.
        unlockWorld.SetActive(false);
        unlockEndless.SetActive(false);
        unlockBuyFull.SetActive(false);
        unlockOutOfCredits.SetActive(false);
        unlockComingSoon.SetActive(false);
        // Shown here; CameraControl.EnableCameras hides it when it restores the cameras.
        MenuManager.instance.menuShadowProjector.SetActive(true);

        if (GameStatusSingleplayer.instance.unlockedBuyFull)
        {
            // Cleared at once, so this panel appears once per unlock.
            GameStatusSingleplayer.instance.unlockedBuyFull = false;
            _AudienceHappy.Play();

            string path= "Textures/Plates/menu_screenL";
            Texture2D texture = Resources.Load(path, typeof(Texture2D)) as Texture2D;
            buyFullIconL.material.mainTexture = texture;

            path = "Textures/Plates/menu_screenR";
            texture = Resources.Load(path, typeof(Texture2D)) as Texture2D;
            buyFullIconR.material.mainTexture = texture;

            unlockBuyFull.SetActive(true);
        }
        else if (GameStatusSingleplayer.instance.unlockedOutOfCredits)
        {
            GameStatusSingleplayer.instance.unlockedOutOfCredits = false;
            // At first only the launch event is watched; the other ad events are added once an ad
            // starts.
            CreditsManager.EventRewardedAdLaunched += this.EvRewardedAdLaunched;
            unlockOutOfCredits.SetActive(true);
        }
        else if (GameStatusSingleplayer.instance.unlockedComingSoon)
        {
            GameStatusSingleplayer.instance.unlockedComingSoon = false;
            _AudienceHappy.Play();
            string path = "Textures/Plates/menu_plate_w05";
            Texture2D texture = Resources.Load(path, typeof(Texture2D)) as Texture2D;
            comingSoonIcon.material.mainTexture = texture;
            unlockComingSoon.SetActive(true);
        }
        else if (GameStatusSingleplayer.instance.unlockedWorld >= 0)
        {
            //update the icon
            string n_pack = GameSettings.instance.GetWorldName(GameStatusSingleplayer.instance.unlockedWorld-1).ToLower();
            _AudienceHappy.Play();

            // The plate path ends in the lowercased world name, looked up with unlockedWorld minus
            // one, so unlockedWorld 3 uses entry 2.
            string path = "Textures/Plates/menu_plate_" + n_pack;
            Texture2D texture = Resources.Load(path, typeof(Texture2D)) as Texture2D;
            worldIcon.material.mainTexture = texture;

            unlockWorld.SetActive(true);

            if (unlockWorldNameText != null)
            {
                unlockWorldNameText.text = GameSettings.instance.GetFullName(GameStatusSingleplayer.instance.unlockedWorld-1);

                LocalizationTextMesh unlockWorldLocalizationTextMesh=unlockWorldNameText.gameObject.GetComponent<LocalizationTextMesh>();
                // When the text has a LocalizationTextMesh, that component is forced and its
                // character size is recomputed for the new name.
                if(unlockWorldLocalizationTextMesh!=null)
                {
                    unlockWorldLocalizationTextMesh.SetForced(true);
                    unlockWorldLocalizationTextMesh.UpdateCharacterSize();
                }
            }

        }

        // Reached in every case, including when no flag is set and every panel stays hidden.
        pivot.SetActive(true);
        pivot.animation.Play();
    }

    void EndSequence()
    {
        if (slideAnimation)
        {
            slideAnimation.Play("Slide_Success_out");
        }
    }

    private void EvCreditsChanged(int nCredits)
    {
        // A credit change ends the ad flow the same way as a skip or a failure.
        UnregisterRewardedEvents();
        MenuManager.instance.CreditsRefilled();
    }

    private void EvRewardedAdLaunched()
    {
        IDRewardedAdsManager.EventRewardedAdDidSkipped += this.EvRewardedAdDidSkipped;
        IDRewardedAdsManager.EventRewardedAdDidFailed += this.EvRewardedAdDidFailed;
        CreditsManager.EventCreditsChanged += EvCreditsChanged;

        // Removes itself so that a second launch does not register the follow-up handlers twice.
        CreditsManager.EventRewardedAdLaunched -= this.EvRewardedAdLaunched;
    }

    private void EvRewardedAdDidSkipped()
    {
        UnregisterRewardedEvents();
        MenuManager.instance.CreditsRefilled();
    }

    private void EvRewardedAdDidFailed()
    {
        UnregisterRewardedEvents();
        MenuManager.instance.CreditsRefilled();
    }

    void UnregisterRewardedEvents()
    {
        IDRewardedAdsManager.EventRewardedAdDidSkipped -= this.EvRewardedAdDidSkipped;
        IDRewardedAdsManager.EventRewardedAdDidFailed -= this.EvRewardedAdDidFailed;
        CreditsManager.EventRewardedAdLaunched -= this.EvRewardedAdLaunched;
        CreditsManager.EventCreditsChanged -= EvCreditsChanged;
    }
}
