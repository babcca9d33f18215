/*
 * Animates a message travelling from an origin transform to a receiver. A line spans the two ends
 * while an orb slides along it over a timer lasting the starting distance divided by speed.
 * StartPackage must run before the first Update and LateUpdate, which rely on the timer, origin
 * and target it sets. When the timer completes, OnComplete hands the package to the receiver and
 * marks it delivered. The fade then falls, and the object destroys itself at zero. Alpha combines
 * that fade with a visibility value that eases toward whether both ends are on camera.
 */
using UnityEngine;
using ValsaNex;
using ValsaNex.SoundControl;

public class FlyingMessagePackage : MonoBehaviour
{
    public Transform originTransform;
    public IFlyingMessageReceiver target;
    protected float startDistance;
    public float speed;
    public SpriteRenderer lineRender;
    public float fadeInSpeed, fadeOutSpeed;
    protected float fade;
    public float lineAlphaMult;

    public SpriteRenderer orbRender;
    protected float originalOrbWidth;

    protected float visibility;
    public float visibilitySpeed;

    public PedestrianIdentity originIdentity;
    public string message;

    protected bool delivered;

    public TimerValue completeTime;

    /// <summary>
    /// packageColor tints both the line and the orb.
    /// </summary>
    public Color packageColor, messageColor;

    public Sound sendSound;

    void Awake()
    {
        delivered = false;
        // Caches the orb's authored x scale, which VisualUpdate multiplies by up to 2 at
        // mid-flight.
        originalOrbWidth = orbRender.transform.localScale.x;
    }

    public void StartPackage(Transform start, PedestrianIdentity originIdentity, IFlyingMessageReceiver receiver, string message)
    {
        originTransform = start;
        this.originIdentity = originIdentity;
        this.target = receiver;
        this.message = message;
        lineRender.color = packageColor.WithA(0.0f);
        orbRender.color = packageColor;
        visibility = CheckInView() ? 1 : 0;
        // The send sound plays only if both ends are on screen at launch.
        if (visibility > 0.0f && sendSound != null)
        {
            sendSound.Play();
        }
        // Distance is measured once, so the flight time stays fixed even if either end moves. For
        // example, distance 10 at speed 2 gives a 5-second timer.
        startDistance = (originTransform.position - target.GetTargetPosition()).magnitude;
        completeTime.Run(startDistance / speed, OnComplete, false);
        VisualUpdate();
    }

    // Update is called once per frame
    void Update()
    {
        // The timer advances in Update, ahead of the LateUpdate that reads its percent.
        completeTime.Update(Time.deltaTime);
    }

    private void LateUpdate()
    {
        VisualUpdate();
    }

    protected void VisualUpdate()
    {
        CheckInView();
        // Fades toward 1 until delivery, then out at fadeOutSpeed. Removal waits until the fade
        // reaches 0 after delivery.
        float targetFade = delivered ? 0.0f : 1.0f;
        if (fade != targetFade)
        {
            float speed = fade < targetFade ? fadeInSpeed : fadeOutSpeed;
            fade = Mathf.MoveTowards(fade, targetFade, speed * Time.deltaTime);
            if (fade <= 0.0f && delivered)
                KillMessage();
        }

        float alpha = fade * visibility;
        lineRender.color = packageColor.WithA(alpha * lineAlphaMult);
        float percent = 1.0f - completeTime.percent;
        // centerPercent rises linearly from 0 at either end of percent to 1 at percent 0.5. For
        // example, percent 0.25 gives (0.5 - 0.25) * 2 = 0.5.
        float centerPercent = (0.5f - Mathf.Abs(0.5f - percent)) * 2.0f;

        // The orb's alpha factor reaches full once centerPercent hits 0.2, which is the outer
        // tenth of percent at each end. For example, percent 0.05 gives 0.1 * 5 = 0.5.
        alpha *= Mathf.Clamp(centerPercent * 5.0f, 0.0f, 1.0f);
        orbRender.color = packageColor.WithA(alpha);
        // The orb widens to twice its original x scale at the midpoint.
        orbRender.transform.localScale = orbRender.transform.localScale.WithX(originalOrbWidth * (1.0f + centerPercent));

        Vector3 pos = originTransform.position;
        Vector3 targetPos = target.GetTargetPosition();
        Vector2 dif = pos - targetPos;
        Vector3 pinpointPosition = (pos + targetPos) / 2.0f;
        transform.position = pinpointPosition;
        transform.rotation = Quaternion.Euler(0.0f, 0.0f, dif.GetAngle() + 90.0f);
        // Sine easing: percent 0, 0.5 and 1 give 0, 0.5 and 1. The orb starts at the origin and
        // moves fastest mid-way.
        float orbpercent = (1.0f + Mathf.Sin((percent - 0.5f) * Mathf.PI)) / 2.0f;
        orbRender.transform.position = Vector3.Lerp(pos, targetPos, orbpercent);
        float distance = dif.magnitude;
        float scaleMult = distance / lineRender.sprite.rect.width;

        lineRender.transform.localScale = lineRender.transform.localScale.WithX(scaleMult);
    }

    protected bool CheckInView()
    {
        Camera camera = Camera.main;
        float horizontalMult = (float)Screen.width / (float)Screen.height;
        float left = camera.transform.position.x - camera.orthographicSize * horizontalMult;
        float right = camera.transform.position.x + camera.orthographicSize * horizontalMult;
        float bot = camera.transform.position.y - camera.orthographicSize;
        float top = camera.transform.position.y + camera.orthographicSize;

        bool inView = IsPointWithin(originTransform.position, left, right, bot, top) && IsPointWithin(target.GetTargetPosition(), left, right, bot, top);

        visibility = Mathf.MoveTowards(visibility, inView ? 1 : 0, visibilitySpeed * Time.deltaTime);
        return inView;
    }

    public bool IsPointWithin(Vector2 point, float left, float right, float bottom, float top)
    {
        return (point.x > left && point.x < right && point.y > bottom && point.y < top);
    }

    protected void OnComplete()
    {
        // The receiver is called before delivered is set, so during the callback this package
        // still counts as undelivered.
        target.OnMessageReceived(this);
        delivered = true;
    }

    protected void KillMessage()
    {
        Destroy(gameObject);
    }
}
