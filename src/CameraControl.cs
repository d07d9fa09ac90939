/*
 * Freezes the game view behind a blurred still image and fades that blur in and out. A StartBlur
 * with zero or positive speed enables the component and switches off bloom and shadow objects. The
 * next OnRenderImage copies the frame, blurs it in two shader passes into a smaller copy, and
 * reads both into the textures that blendMaterial blends. It then zeroes the camera's culling mask
 * and disables itself. UpdateBlur, called from elsewhere each frame, turns elapsed time into the
 * blend alpha. A reverse fade, or DisableBlur, restores the mask and the cameras.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public float animTime = 1.0f;
    public AnimationCurve blurAnim;
    public Shader blendShader;
    public Shader blurShader;

    public Material blendMaterial;
    public Material blurMaterial;
    public RenderTexture renderTexture;

    public Texture2D blurMaskTexture;

    public Texture2D m_ScreenShotTexture;
    public Texture2D m_ScreenShotBluredTexture;

    [HideInInspector]
    public bool blurShow;
    /// <summary>
    /// Set by a forward StartBlur and cleared by OnRenderImage once the still images have been
    /// captured.
    /// </summary>
    private bool blurCapture;
    private float blurStartTime;
    /// <summary>
    /// Camera culling mask saved at capture time and restored when the blur is removed.
    /// </summary>
    private int cullingMask;
    /// <summary>
    /// True while fading in and false while fading out; UpdateBlur inverts the curve when it is
    /// false.
    /// </summary>
    private bool forward;

    /// <summary>
    /// Called once, when a reverse fade in UpdateBlur reaches its end, and then cleared.
    /// </summary>
    private Callback onFadeEnd;

    public static CameraControl instance;

    void Awake()
    {
        instance = this;
        blendMaterial = new Material(blendShader);
    }

    void Start()
    {
        int width = Screen.width / 2;
        int height = Screen.height / 2;

        if (Screen.dpi > 250) // retina displays
        {
            width /= 2;
            height /= 2;
        }

        // Both sizes are fixed here whatever the screen size: the capture is 512 square and the
        // blurred copy 256 square.
        width = height = 512;
        int blurSize = 256;

        renderTexture = new RenderTexture(width, height, 16, QualityManager.renderTextureDefaultFormat);
        renderTexture.useMipMap = false;
        renderTexture.wrapMode = TextureWrapMode.Clamp;
        renderTexture.isPowerOfTwo = true;
        renderTexture.Create();
        // Sized to match renderTexture, so the ReadPixels call in OnRenderImage copies the whole
        // capture.
        m_ScreenShotTexture = new Texture2D(width, width);
        m_ScreenShotBluredTexture = new Texture2D(blurSize, blurSize);

        blendMaterial.SetTexture("_TextureA", m_ScreenShotTexture);
        blendMaterial.SetTexture("_TextureB", m_ScreenShotBluredTexture);

        blurMaterial = new Material(blurShader);
        blurShow = false;
        blurCapture = false;
        camera.enabled = true;
        // Kept disabled until StartBlur, so ordinary frames do no capture.
        enabled = false;
    }

    void OnDestroy()
    {
        // GPU memory is released before each object created in Awake or Start is destroyed.
        if (renderTexture)
        {
            if (renderTexture.IsCreated())
            {
                renderTexture.Release();
            }
            Destroy(renderTexture);
        }
        if (m_ScreenShotTexture)
        {
            Destroy(m_ScreenShotTexture);
            m_ScreenShotTexture = null;
        }

        if (m_ScreenShotBluredTexture)
        {
            Destroy(m_ScreenShotBluredTexture);
            m_ScreenShotBluredTexture = null;
        }
        if (blendMaterial)
        {
            Destroy(blendMaterial);
        }
        if (blurMaterial)
        {
            Destroy(blurMaterial);
        }
    }

    public void StartBlur()
    {
        // Speed zero sets animTime to 0 and starts a capture; the blend colour is then set to
        // opaque black.
        StartBlur(0f, null);
        Color color = Color.black;
        color.a = 1f;

        blendMaterial.color = color;
    }

    public void StartBlur(float speed)
    {
        StartBlur(speed, null);
    }

    public void StartBlur(float speed, Callback callback)
    {
        onFadeEnd = callback;
        // A positive speed removes any mask set earlier by SetMaskTransform.
        if (speed > 0)
        {
            blendMaterial.SetTexture("_MaskTexture", null);
        }

        if (Mathf.Abs(speed) <= Mathf.Epsilon)
        {
            animTime = 0;
        }
        else
        {
            // Example: speed 2 gives 0.5 s, and speed -0.5 gives 2 s.
            animTime = Mathf.Abs(1f / speed);
        }

        // A negative speed fades out a blur that is already showing. The start time restarts, so
        // UpdateBlur runs the curve from its beginning, inverted.
        if (speed < 0f)
        {
            forward = false;
            blurStartTime = Time.time;
            blurShow = true;
            EnableCameras(true);
        }
        else if (!blurShow)
        {
            // A new capture starts only when no blur is showing, so repeated forward calls do not
            // capture again.
            forward = true;
            enabled = true;
            blurShow = false;
            blurCapture = true;
            EnableCameras(false);
        }
    }

    public void SetMaskTransform(Vector2 offset, Vector2 scale)
    {
        blendMaterial.SetTexture("_MaskTexture", blurMaskTexture);
        blendMaterial.SetTextureOffset("_MaskTexture", offset);
        blendMaterial.SetTextureScale("_MaskTexture", scale);
    }

    public void DisableBlur()
    {
        // Removes the blur at once, with no fade and without running onFadeEnd.
        if (blurShow)
        {
            blurStartTime = 0;
            Color color = Color.black;
            color.a = 0.0f;
            camera.cullingMask = cullingMask;
            EnableCameras(true);
            blurShow = false;
            blendMaterial.color = color;
        }
    }

    public float UpdateBlur()
    {
        if (blurShow)
        {
            Color color = Color.black;
            // Example: animTime 0.5 and 0.25 s elapsed give t = 0.5. t is clamped, so after the
            // fade the alpha stays at the curve's value for 1.
            float t = (Time.time - blurStartTime) / animTime;
            color.a = blurAnim.Evaluate(Mathf.Clamp01(t));
            if (!forward)
            {
                // Fading out runs the curve backwards in alpha. At 0.01 or below, the scene mask,
                // cameras, game and menu input are restored.
                color.a = 1 - color.a;
                if (color.a <= 0.01f)
                {
                    camera.cullingMask = cullingMask;
                    EnableCameras(true);
                    blurShow = false;
                    if (onFadeEnd != null)
                    {
                        // Cleared after the call, so it fires only once per StartBlur.
                        onFadeEnd();
                        onFadeEnd = null;
                    }
                    GameStatusSingleplayer.instance.Pause(false);
                    MenuManager.instance.EnableInput(true);
                }
            }

            blendMaterial.color = color;
            // Returns the alpha just applied, or 0 when no blur is showing.
            return color.a;
        }
        return 0;
    }

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        // Unity calls this only while the component is enabled, which is only from a forward
        // StartBlur until the capture below.
        if (blurCapture)
        {
            if (renderTexture && !renderTexture.IsCreated())
            {
                renderTexture.Create();
            }

            // Both temporaries match the blurred texture's size, so the blur passes also scale the
            // 512 capture down to 256.
            RenderTexture temporary = RenderTexture.GetTemporary(m_ScreenShotBluredTexture.width, m_ScreenShotBluredTexture.height);
            RenderTexture ren = RenderTexture.GetTemporary(m_ScreenShotBluredTexture.width, m_ScreenShotBluredTexture.height);

            Graphics.Blit(src, renderTexture);
            Graphics.SetRenderTarget(temporary.colorBuffer, temporary.depthBuffer);
            // Pass 0 writes into the first temporary and pass 1 reads it into the second, so the
            // order of the passes matters.
            Graphics.Blit(renderTexture, blurMaterial, 0);
            Graphics.SetRenderTarget(ren.colorBuffer, ren.depthBuffer);
            Graphics.Blit(temporary, blurMaterial, 1);
            Graphics.SetRenderTarget(null);
            // The unblurred capture is still drawn to the screen for this frame.
            Graphics.Blit(renderTexture, dst);

            // ReadPixels copies from the active render texture, so each read is preceded by
            // setting it.
            RenderTexture.active = renderTexture;
            m_ScreenShotTexture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            m_ScreenShotTexture.Apply();

            RenderTexture.active = ren;
            m_ScreenShotBluredTexture.ReadPixels(new Rect(0, 0, m_ScreenShotBluredTexture.width, m_ScreenShotBluredTexture.height), 0, 0);
            m_ScreenShotBluredTexture.Apply();

            RenderTexture.active = null;
            blurShow = true;
            blurCapture = false;

            // The mask is saved before it is zeroed so that DisableBlur and UpdateBlur can restore
            // it; a zero mask makes the camera draw no layers.
            cullingMask = camera.cullingMask;
            camera.cullingMask = 0;
            blurStartTime = Time.time;
            // Disabling the component stops further OnRenderImage calls until the next capture.
            enabled = false;

            RenderTexture.ReleaseTemporary(temporary);
            RenderTexture.ReleaseTemporary(ren);
        }
    }

    private void EnableCameras(bool enable)
    {
        // Turning cameras back on also hides the menu shadow projector; turning them off leaves
        // the projector as it is.
        if (enable)
        {
            if (MenuManager.instance)
            {
                if (MenuManager.instance.menuShadowProjector)
                {
                    MenuManager.instance.menuShadowProjector.SetActive(false);
                }
            }
        }
        if (BloomRenderer.instance)
        {
            BloomRenderer.instance.gameObject.SetActive(enable);
        }
        if (ShadowProjector.main)
        {
            if (ShadowProjector.main.camera)
            {
                ShadowProjector.main.gameObject.SetActive(enable);
            }
            if (ShadowProjector.main.mergeLightmap)
            {
                ShadowProjector.main.mergeLightmap.gameObject.SetActive(enable);
            }
        }
    }
}
