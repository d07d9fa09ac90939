/*
 * Tilts, zooms and shakes a camera pivot every frame from device acceleration, a two-finger pinch
 * and a timed shake. Update remaps Input.acceleration for the current screen orientation and
 * smooths it. It then clamps and scales the result into angles that are applied on top of the rest
 * rotation captured in Start. Pinch separation, in inches, drives zoom, which divides the start
 * local z. ShakeCamera arms shakeTimer, and while it is positive Update calls UpdateShake to
 * rebuild shakeCamOffset, which is added to the position last.
 */
using UnityEngine;

public class CameraPivotMove : MonoBehaviour
{
    /// <summary>
    /// Smoothed acceleration carried between frames: each Update closes a fraction Bezwladnosc of
    /// the gap to the new reading, so 0.2 closes 20% per frame and 1 follows the raw input.
    /// </summary>
    private Vector3 accel_lerp;
    public float Bezwladnosc = 0.2f;
    public float ClampX = 1f;
    public float ClampY = 0.4f;
    /// <summary>
    /// Degrees per clamped unit: with ClampX 1 and MultX 13 the x tilt stays within ±13 degrees,
    /// and with ClampY 0.4 and MultY 20 the y tilt stays within ±8.
    /// </summary>
    public float MultX = 13;
    public float MultY = 20;

    public Vector3 baseRotation;

    private Vector3 tilt; // nasz efekt

    public bool debugRange = false;

    // Zoom
    private float fingerDistance = 0f;
    /// <summary>
    /// Separation when the pinch began; -1 means no baseline yet, so the first two-touch frame
    /// records it.
    /// </summary>
    private float startFingerDistance = 0f;

    private Quaternion startRotation;
    private Vector3 startPosition;

    public static bool isZooming = false;
    private float targetZoom = 0f;
    /// <summary>
    /// Divides the local z: 1 keeps startPosition, 2 halves z, 0.5 doubles it.
    /// </summary>
    private float zoom = 1f;

    public float zoomMin = 0.5f;
    public float zoomMax = 2f;

    // shake
    public AnimationCurve shakeModifier;
    public Vector3 shakeAmplitude = new Vector3(2, 1, 0.1f);                           // STARA WERSJA
    public float shakeOffsetZ = 0f;
    public float shakeTime = 2f;  // czas efektu
    private Vector3 shakeCamOffset;

    public float shakeFrequency = 20;                                                  // STARA WERSJA 
    private float shakeTimer = 0f;

    // Use this for initialization
    void Start()
    {
        isZooming = false;
        fingerDistance = startFingerDistance = -1f;
        targetZoom = zoom = 1f;

        startPosition = transform.localPosition;
        // baseRotation is applied before the scene rotation; every Update resets to this combined
        // rest pose.
        startRotation = Quaternion.Euler(this.baseRotation)*transform.rotation;
        
        
    }

    // Update is called once per frame
    void Update()
    {
        // nasza maksymalna wartość
        float minAccelerationX = -ClampX;
        float maxAccelerationX = ClampX;

        // zmienne pomocnicze do użycia w efekcie
        Vector3 acceleration = Vector3.zero;

        // obsługuj wszystkie przypadki orientacji
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            // Portrait: a device lying flat reads z = -1, giving x = 0, while one held upright
            // reads z = 0, giving x = -1.
            acceleration.x = -(1 + Input.acceleration.z);
            acceleration.y = -Input.acceleration.x;
            acceleration.z = Input.acceleration.z;
        }

        // Any orientation matched by none of these checks leaves acceleration at zero, so the
        // smoothed tilt eases back to rest.
        if (Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            acceleration.x = -(1 + Input.acceleration.z);
            acceleration.y = Input.acceleration.x;
            acceleration.z = Input.acceleration.z;
        }

        if (Screen.orientation == ScreenOrientation.LandscapeLeft)
        {
            acceleration.x = Input.acceleration.x;
            acceleration.y = Input.acceleration.y;
            acceleration.z = Input.acceleration.z;
        }

        if (Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            acceleration.x = -Input.acceleration.x;
            acceleration.y = -Input.acceleration.y;
            acceleration.z = Input.acceleration.z;
        }

        // finalny efekt
        accel_lerp = Vector3.Lerp(accel_lerp, acceleration, Bezwladnosc);

        // The tilt around z is fixed at zero.
        tilt = new Vector3(
            Mathf.Clamp(accel_lerp.x, minAccelerationX, maxAccelerationX) * MultX,
            Mathf.Clamp(accel_lerp.y, -ClampY, ClampY) * MultY,
            0);

        // applay mods
        transform.rotation = startRotation;
        // Rotating from the freshly reset rotation keeps the tilt absolute instead of accumulating
        // it frame after frame.
        transform.Rotate(tilt.x, tilt.y, tilt.z);

        // zoom
        float dpi = GameSettings.dpi;

        if (Input.touches.Length > 1)
        {
            Vector2 p1 = Input.touches[0].position;
            Vector2 p2 = Input.touches[1].position;

            isZooming = true;

            // same method
            fingerDistance = Vector2.Distance(p1, p2) / (1f*dpi);

            // After dividing by dpi the separation is in inches; mod is baseline minus current, so
            // spreading the fingers 1 inch gives -1 and pinching them 0.4 inch gives +0.4.
            float finger_distance_mod = 0f;
            if (startFingerDistance > 0f)
            {
                finger_distance_mod = -(fingerDistance - startFingerDistance);
            }
            else
            {
                // On the first pinch frame mod stays 0, so targetZoom is 1.
                startFingerDistance = fingerDistance;
            }

            //gdy odd
            if(finger_distance_mod < float.Epsilon)
            {
                // Spreading counts half: 1 inch becomes -0.5, giving targetZoom 0.5, so |z|
                // doubles as zoom eases there.
                finger_distance_mod *= 0.5f;
            }

            finger_distance_mod = Mathf.Clamp(finger_distance_mod, -1f, 1f);

            targetZoom = 1f + finger_distance_mod;
            // While pinching, the range is looser (0.25 to 20 with the defaults) than after
            // release, so zoom springs back into zoomMin..zoomMax when the fingers lift.
            targetZoom = Mathf.Clamp(targetZoom, zoomMin*0.5f, zoomMax*10);

            // Spreading eases 25% of the gap per frame; pinching eases 50%.
            if (finger_distance_mod < 0f)
            {
                // inward
                zoom = Mathf.Lerp(zoom, targetZoom, 0.25f);
            }
            else
            {
                // outwards
                zoom = Mathf.Lerp(zoom, targetZoom, 0.5f);
            }
        }
        else
        {
            // Clearing the baseline makes the next pinch start fresh from targetZoom 1.
            startFingerDistance = -1f;
            fingerDistance = -1f;

            isZooming = false;

            // normalny zoom
            targetZoom = Mathf.Clamp( targetZoom, zoomMin, zoomMax);

            // Growing eases 20% per frame and shrinking 40%; a zoom already at target stays put.
            if (zoom < targetZoom)
            {
                zoom = Mathf.Lerp(zoom, targetZoom, 0.2f);
            }
            else if (zoom > targetZoom)
            {
                zoom = Mathf.Lerp(zoom, targetZoom, 0.4f);
            }
        }


        // shake
        if (shakeTimer > 0f && shakeTime > 0f)
        {
            // Runs from 0 at shake start to 1 as the timer expires, and serves as the curve time.
            float modification = 1 - (shakeTimer / shakeTime);

            UpdateShake(modification);
        }

        // ustaw position zależne od zooma i shaka
        Vector3 position = startPosition;
        position.z /= zoom;

        // The shake is added after the zoom division, so zoom does not scale it.
        transform.localPosition = position + shakeCamOffset;
    }

    #region Shake

    /// <summary>
    /// Lets the shake be triggered from the inspector context menu.
    /// </summary>
    [ContextMenu("Shake Camera")]
    public void ShakeCamera()
    {
        StartShake();
    }

    private void StartShake()
    {
        shakeTimer = shakeTime;
    }

    /// <summary>
    /// Builds one last offset at curve time 0; zeroing the timer then stops Update from calling
    /// UpdateShake, so that offset stays in shakeCamOffset.
    /// </summary>
    private void StopShake()
    {

        // kończy efekt / szybkie zatrzymanie efektu
        UpdateShake(0f);

        shakeTimer = 0f;
    }

    private void UpdateShake(float time)
    {
        Vector3 offset = Vector3.zero;

        // The timer counts down only here, so the shake advances only while Update calls this
        // method.
        shakeTimer -= Time.deltaTime;

        // On the call that drops the timer to zero, only the z push-back below is applied, and
        // that offset remains afterward.
        if (shakeTimer > 0f)
        {

            // główne wibracje
            float amplitude = 0.6f;
            float frequency = shakeFrequency;
                  
            // Sine and cosine at shakeFrequency radians per second with amplitude 0.6 are scaled
            // per axis by shakeAmplitude and the curve; x and z move in phase.
            offset = Vector3.Scale( shakeAmplitude, new Vector3( Mathf.Sin(Time.time * (frequency)) * amplitude, Mathf.Cos(Time.time * (frequency)) * amplitude, Mathf.Sin(Time.time * (frequency)) * (amplitude)))
                            * shakeModifier.Evaluate(time);

            // Two random layers at ±0.3 and ±0.15 add jitter over the wave.
            amplitude *= 0.5f;
            offset += Vector3.Scale(shakeAmplitude, new Vector3(UnityEngine.Random.Range(-amplitude,amplitude), UnityEngine.Random.Range(-amplitude, amplitude), UnityEngine.Random.Range(-amplitude, amplitude)))
                            * shakeModifier.Evaluate(time);
            amplitude *= 0.5f;
            offset += Vector3.Scale(shakeAmplitude, new Vector3(UnityEngine.Random.Range(-amplitude, amplitude), UnityEngine.Random.Range(-amplitude, amplitude), UnityEngine.Random.Range(-amplitude, amplitude)))
                            * shakeModifier.Evaluate(time);

        }

        // Pulls z back by five times the curve value, even once the timer has run out.
        offset.z -= shakeModifier.Evaluate(time) * 5f;
        shakeCamOffset = offset;
    }

    #endregion
}
