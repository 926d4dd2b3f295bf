/*
 * Binds overlayTex to the material's _OverlayTex and blits every rendered frame through that
 * material, in the editor as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode()]
[AddComponentMenu("Image Effects/Obvaria/Vignette Overlay")]
public class VignetteOverlay : ImageEffectBase
{
    [SerializeField]
    private Texture overlayTex;

    void OnEnable()
    {
        SetValues();
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Rebinding each frame picks up a texture swapped in the inspector.
        SetValues();

        Graphics.Blit(source, destination, material);
    }

    void SetValues()
    {
        material.SetTexture("_OverlayTex", overlayTex);
    }
}
