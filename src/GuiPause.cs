/*
 * A pause panel that slides vertically toward a target height and starts the camera blur when it
 * fades in.
 */
using UnityEngine;

public class GuiPause : GuiComponent
{
    private Transform m_coTransform;
    public float blurSpeed = 1f;

    public GameObject pivot;
    public GameObject plate;

    public float startDelay = 0f;
    private float targetPositionY;

    private Transform CoTransform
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

    protected override void Awake()
    {
        base.Awake();

        // In Classic mode the plate is raised by 1.27 while both it and its pivot are inactive.
        if (plate && GameStatusSingleplayer.gameMode == GameMode.Classic)
        {
            pivot.SetActive(false);
            plate.SetActive(false);
            Vector3 pos = plate.transform.position;
            pos.y += 1.27f;
            plate.transform.position = pos;
            plate.SetActive(true);
            pivot.SetActive(true);
        }
    }

    void Start()
    {
        Vector3 pos = CoTransform.position;
        if (startDelay > Mathf.Epsilon)
        {
            if (GameStatusSingleplayer.firstSession)
            {
                // The first session waits an extra 0.8 s.
                startDelay += 0.8f;
            }
            // Places the panel at the hidden height, then targets 0 so that it slides in once the
            // delay runs out.
            HideQuick();
            pos.y = targetPositionY;
            CoTransform.position = pos;
            ShowQuick();
        }
        else
        {
            // With no delay, the current height becomes the target, so the panel does not move.
            targetPositionY = pos.y;
        }
    }

    void Update()
    {
        if (startDelay > 0)
        {
            if (!GameStatusSingleplayer.isLoading)
            {
                // The delay counts down only while no level is loading.
                startDelay -= Time.deltaTime;
            }
        }
        else
        {
            float diff = targetPositionY - CoTransform.localPosition.y;
            if (Mathf.Abs(diff) > 0)
            {
                Vector3 pos = CoTransform.localPosition;
                // Moves 10% of the remaining gap per frame: going from 4 toward 0 it reads 3.6,
                // then 3.24.
                pos.y = Mathf.Lerp(pos.y, targetPositionY, 0.1f);
                CoTransform.localPosition = pos;
            }
        }
    }

    protected override void EvFadeIn()
    {
        CameraControl.instance.StartBlur(blurSpeed);
    }

    protected override void EvFadeOut()
    {
    }

    public void HideQuick()
    {
        targetPositionY = 4;
    }

    public void ShowQuick()
    {
        targetPositionY = 0;
    }
}
