/*
 * Draws a line sprite between two transforms by placing it at their midpoint, rotating it along
 * them and stretching it to their distance. Its alpha is a fade multiplied by a visibility value.
 * The fade rises while active and falls once deactivated. Visibility eases toward 1 while both
 * endpoints lie inside the main orthographic camera's view, and toward 0 otherwise.
 * StartConnection must run before the first LateUpdate because VisualUpdate reads both endpoints.
 * Once deactivated and fully faded, the object destroys itself.
 */
using UnityEngine;
using ValsaNex;

public class ConstantConnection : MonoBehaviour
{
    public Transform pointA;
    public Transform pointB;
    public SpriteRenderer lineRender;

    public float fadeInSpeed, fadeOutSpeed;
    protected float fade;

    protected float visibility;
    public float visibilitySpeed;

    public Color lineColor;
    public bool deactivated;

    public void StartConnection(Transform a, Transform b, Color color)
    {
        lineColor = color;

        lineRender.color = color.WithA(0.0f);
        pointA = a;
        pointB = b;
        // Snaps visibility straight to the current in-view state so a visible line does not also
        // ease in. The fade still ramps up from zero.
        visibility = CheckInView() ? 1 : 0;
        VisualUpdate();
    }

    private void LateUpdate()
    {
        VisualUpdate();
    }

    protected void VisualUpdate()
    {
        // Called for its side effect of advancing visibility by one frame's step.
        CheckInView();
        float targetFade = deactivated ? 0.0f : 1.0f;
        if (fade != targetFade)
        {
            float speed = fade < targetFade ? fadeInSpeed : fadeOutSpeed;
            fade = Mathf.MoveTowards(fade, targetFade, speed * Time.deltaTime);
            // Destruction happens only when fade lands on 0 while deactivated. Destroy completes
            // at the end of the frame, so the rest of this method still runs.
            if (fade <= 0.0f && deactivated)
                KillConnection();
        }

        float alpha = fade * visibility;
        lineRender.color = lineColor.WithA(alpha);

        Vector3 pos = pointA.position;
        Vector3 targetPos = pointB.position;
        Vector2 dif = pos - targetPos;
        Vector3 pinpointPosition = (pos + targetPos) / 2.0f;
        transform.position = pinpointPosition;
        // Rotation follows the direction from B to A, with a 90-degree offset applied to the
        // angle.
        transform.rotation = Quaternion.Euler(0.0f, 0.0f, dif.GetAngle() + 90.0f);
        float distance = dif.magnitude;
        // Divides the world distance by the sprite's rect width in pixels. For example, distance 4
        // with a 64-pixel-wide sprite gives an x scale of 0.0625.
        float scaleMult = distance / lineRender.sprite.rect.width;

        lineRender.transform.localScale = lineRender.transform.localScale.WithX(scaleMult);
    }

    /// <summary>
    /// Builds the camera's visible rectangle from orthographicSize, which is half the view height,
    /// times the screen aspect for the half-width. For example, size 5 on 1920x1080 gives a
    /// half-width of about 8.89.
    /// </summary>
    protected bool CheckInView()
    {
        Camera camera = Camera.main;
        float horizontalMult = (float)Screen.width / (float)Screen.height;
        float left = camera.transform.position.x - camera.orthographicSize * horizontalMult;
        float right = camera.transform.position.x + camera.orthographicSize * horizontalMult;
        float bot = camera.transform.position.y - camera.orthographicSize;
        float top = camera.transform.position.y + camera.orthographicSize;

        bool inView = IsPointWithin(pointA.position, left, right, bot, top) && IsPointWithin(pointB.position, left, right, bot, top);

        visibility = Mathf.MoveTowards(visibility, inView ? 1 : 0, visibilitySpeed * Time.deltaTime);
        return inView;
    }

    public bool IsPointWithin(Vector2 point, float left, float right, float bottom, float top)
    {
        // The comparisons are strict, so a point exactly on an edge counts as outside.
        return (point.x > left && point.x < right && point.y > bottom && point.y < top);
    }

    protected void KillConnection()
    {
        Destroy(gameObject);
    }
}
