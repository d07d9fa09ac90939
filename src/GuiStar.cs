/*
 * A star icon with on and off children and a glow renderer. References that are missing are found
 * by child name in Awake, and the lazy properties cache them. Awake sets the starting look and
 * Toggle switches it. The overload that takes a rigidbody also spawns an effect, plays the star
 * animation and pushes the body, but only when the star turns on from off. OnDisable restores the
 * scale saved in Awake.
 */
using UnityEngine;

public class GuiStar : MonoBehaviour
{
    public GameObject fx;
    public Transform on;
    public Transform off;
    public Transform glow;

    public bool activateOnAwake;

    /// <summary>
    /// Local scale from Awake, restored each time the star is disabled.
    /// </summary>
    Vector3 startScale;

    GameObject m_goOff;
    GameObject m_goOn;
    Renderer m_rendGlow;
    Animation m_coAnimation;
    Transform m_coTransform;
    Transform CoTransform
    {
        get
        {
            if (!m_coTransform)
            {
                m_coTransform = transform;
            }
            return m_coTransform;
        }
    }

    Animation CoAnimation
    {
        get
        {
            if (!m_coAnimation)
            {
                m_coAnimation = animation;
            }
            return m_coAnimation;
        }
    }

    GameObject On
    {
        get
        {
            if (!m_goOn)
            {
                if (on !=null)
                {
                    m_goOn = on.gameObject;
                }
            }
            return m_goOn;
        }
    }

    GameObject Off
    {
        get
        {
            if (!m_goOff)
            {
                if(off!=null)
                {
                    m_goOff = off.gameObject;
                }
            }
            return m_goOff;
        }
    }

    Renderer Glow
    {
        get
        {
            if (!m_rendGlow)
            {
                if (glow != null)
                {
                    m_rendGlow = glow.renderer;
                }
            }
            return m_rendGlow;
        }
    }

    void Awake()
    {
        startScale = CoTransform.localScale;
        if (!on)
        {
            // Looked up by child name only when the field is not assigned in the Inspector.
            on = CoTransform.FindChild("on");
        }

        if (!off)
        {
            off = CoTransform.FindChild("off");
        }

        if (on)
        {
            m_goOn = on.gameObject;
        }
        if (off)
        {
            m_goOff = off.gameObject;
        }

        // Starting lit shows the on child but hides the whole glow object.
        if (activateOnAwake)
        {
            On.SetActive(true);
            if (glow)
            {
                glow.gameObject.SetActive(false);
            }

            if (Off != null)
            {
                Off.SetActive(false);
            }
        }
        else
        {
            if (glow)
            {
                m_rendGlow = glow.renderer;
            }
            // Unlike Off, On is used without a null check, so the star needs an on child.
            On.SetActive(false);
        }

        // Runs after either branch, so the off child is hidden at start in both cases.
        if (Off != null)
        {
            Off.SetActive(false);
        }
    }

    void OnDisable()
    {
        if (m_coAnimation)
        {
            m_coAnimation.Stop();
            // Cleared so that CoAnimation fetches the component again next time.
            m_coAnimation = null;
        }
        CoTransform.localScale = startScale;

    }

    public void Toggle(bool enable)
    {
        if (enable)
        {
            On.SetActive(true);
            if (Off != null)
            {
                Off.SetActive(false);
            }
        }
        else
        {
            On.SetActive(false);
            if (Off != null)
            {
                Off.SetActive(true);
            }
            if (Glow)
            {
                Glow.enabled = false;
            }
        }
    }

    public void Toggle(bool enable, Rigidbody rigid_body, Vector3 force)
    {
        if (enable)
        {
            // Nothing happens if the star is already on, so the effect and the force are not
            // repeated.
            if (!On.activeSelf)
            {
                On.SetActive(true);
                if (Off != null)
                {
                    Off.SetActive(false);
                }
                if (Glow)
                {
                    Glow.enabled = true;
                }
                if (fx)
                {
                    GameObject go=null;

                    if(LevelSpawner.instance)
                    {
                        // With a spawner present, the effect is created only when the quality
                        // setting allows summary particles; without a spawner it is always
                        // instantiated.
                        if (QualityManager.selected.summaryParticles)
                        {
                            go = LevelSpawner.instance.SpawnObject(fx, CoTransform.position, CoTransform.rotation);
                        }
                    }
                    else
                    {
                        go = (GameObject)Instantiate(fx, CoTransform.position, CoTransform.rotation);
                    }

                    if(go)
                    {
                        // Parented to the star, so it moves with the star and is destroyed with
                        // it.
                        go.transform.parent = transform;
                    }
                    // The star animation plays only inside the effect branch, so a star without fx
                    // does not animate.
                    if (CoAnimation)
                    {
                        CoAnimation.Play();
                    }
                }

                if(rigid_body)
                {
                    // The force is applied at the star's world position, so it can also spin the
                    // body.
                    rigid_body.AddForceAtPosition(force, CoTransform.position);
                    rigid_body = null;
                }
            }
        }
        else
        {
            On.SetActive(false);
            if (Off != null)
            {
                Off.SetActive(true);
            }
            if (Glow)
            {
                Glow.enabled = false;
            }
        }
    }
}
