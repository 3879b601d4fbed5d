/*
 * Moves a UI element each frame to the screen position of a world Transform, offset in world units
 * first and then in screen units. It stays disabled until Setup gives it a non-null target, and it
 * disables itself once the target is gone.
 */
using UnityEngine;

public class FollowIngameObject : MonoBehaviour
{
    [SerializeField]
    private Vector3 ingameOffset;

    [SerializeField]
    private Vector2 uiOffset;

    private Transform target;

    void Awake()
    {
        enabled = false;
    }

    public void Setup(Transform target, Vector3? ingameOffset = null, Vector2? uiOffset = null)
    {
        this.target = null;
        if (ingameOffset.HasValue)
            this.ingameOffset = ingameOffset.Value;
        if (uiOffset.HasValue)
            this.uiOffset = uiOffset.Value;

        if (target != null)
        {
            this.target = target;

            // Positions the element at once, so it is in place before the first LateUpdate.
            LateUpdate();
        }

        enabled = this.target != null;
    }

    void LateUpdate()
    {
        if (target == null)
        {
            enabled = false;
            return;
        }

        Vector3 ingamePos = target.position + ingameOffset;
        Vector2 viewportPos = Camera.main.WorldToViewportPoint(ingamePos);
        // Viewport coordinates run 0..1 and are scaled by the parent canvas's pixel size: for
        // example, viewport (0.5, 0.25) on a 1920×1080 canvas gives (960, 270), plus uiOffset.
        Vector2 screenPos = new Vector2(GetComponentInParent<Canvas>().pixelRect.size.x * viewportPos.x,
                                        GetComponentInParent<Canvas>().pixelRect.size.y * viewportPos.y) + uiOffset;

        transform.position = screenPos;
    }
}
