/*
 * Keeps two shadow sprites under the bunny each frame. Rays cast straight down from the right and
 * left edges of a shadow's width find boxes on the Shadows and TopShadows layers. Each shadow is
 * moved onto the box it hits, and a shader float tells its material what part to show. The high
 * shadow is updated first because the low one skips the high shadow's collider and caps its own
 * part so the two sum to at most 1. A hit only counts if the box's position is below this
 * object's.
 */
using UnityEngine;

public class BunnyShadowsHandler : MonoBehaviour {
    private const string SHADER_DISPLAY_PART = "_Part";
    private const string SHADOWS_LAYER = "Shadows";
    private const string TOP_SHADOWS_LAYER = "TopShadows";

    [SerializeField]
    private Sprite shadow;
    [SerializeField]
    private SpriteRenderer lowShadow;
    [SerializeField]
    private SpriteRenderer highShadow;

    private readonly float BOX_HEIGHT = 0.8f;

    private Transform bunnyView;

    private int shaderID;
    private float shadowWidth;
    private float xOffset;

    private Vector2 highShadowPosition;
    private Vector2 lowShadowPosition;

    private float highShadowPart;
    private Collider2D highShadowCollider;

    private int shadowLayerMask;

    // Use this for initialization
    void Start () {
        bunnyView = App.Instance.view.bunny.transform;
        shaderID = Shader.PropertyToID(SHADER_DISPLAY_PART);
        // Full width of the shadow sprite in world units, since extents is half the size.
        shadowWidth = shadow.bounds.extents.x * 2;
        xOffset = transform.localPosition.x;
        highShadowPosition = highShadow.transform.position;
        lowShadowPosition = lowShadow.transform.position;
        // The raycasts only see colliders on these two layers.
        shadowLayerMask = (1 << LayerMask.NameToLayer(SHADOWS_LAYER)) | (1 << LayerMask.NameToLayer(TOP_SHADOWS_LAYER));

        // Both parts start at 1.1 until the first Update.
        SetMaterialPart(lowShadow.material, 1.1f);
        SetMaterialPart(highShadow.material, 1.1f);
    }

    void Update() {
        UpdateHighShadow();
        UpdateLowShadow();
    }

    private void UpdateHighShadow() {
        // Check where the shadow will start
        Vector2 rayStart = new Vector2(bunnyView.position.x + shadowWidth/2, bunnyView.position.y);
        RaycastHit2D hit = Physics2D.Raycast(rayStart, Vector2.down, Mathf.Infinity, shadowLayerMask);
        // -0.1 is the part used when no box below is hit.
        float part = -0.1f;
        highShadowCollider = null;
        if (hit.collider) {
            if (hit.collider.transform.position.y < transform.position.y) {
                highShadowPosition.x = bunnyView.position.x + xOffset;
                highShadowPosition.y = hit.collider.transform.position.y + BOX_HEIGHT;
                highShadow.transform.position = highShadowPosition;

                // Set shadow part
                part = hit.point.x - hit.collider.bounds.min.x + 0.15f;
                highShadowPart = part;
                highShadowCollider = hit.collider;
                SetMaterialPart(highShadow.material, part);
            }
        }

        SetMaterialPart(highShadow.material, part);
    }

    private void UpdateLowShadow() {
        // Check where the shadow will start
        Vector2 rayStart = new Vector2(bunnyView.position.x - shadowWidth/2, bunnyView.position.y);
        RaycastHit2D hit = Physics2D.Raycast(rayStart, Vector2.down, Mathf.Infinity, shadowLayerMask);
        float part = -0.1f;
        // A box already under the high shadow is left to it, so one box never gets both shadows.
        if (hit.collider && hit.collider != highShadowCollider) {
            if (hit.collider.transform.position.y < transform.position.y) {
                lowShadowPosition.x = bunnyView.position.x + xOffset;
                lowShadowPosition.y = hit.collider.transform.position.y + BOX_HEIGHT;
                lowShadow.transform.position = lowShadowPosition;

                // Set shadow part
                part = hit.collider.bounds.max.x - hit.point.x - 0.1f;

                // Don't overlay shadows
                if (highShadowCollider && highShadowPart + part > 1) {
                    part = 1 - highShadowPart;
                }
            }
        }

        SetMaterialPart(lowShadow.material, part);
    }

    private void SetMaterialPart(Material material, float value) {
        material.SetFloat(shaderID, value);
    }

    public void HideShadows() {
        highShadow.gameObject.SetActive(false);
        lowShadow.gameObject.SetActive(false);
    }

    public void ShowShadows() {
        highShadow.gameObject.SetActive(true);
        lowShadow.gameObject.SetActive(true);
    }
}
