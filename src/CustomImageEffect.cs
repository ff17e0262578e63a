/*
 * Copies each camera frame through effectMaterial's shader to the output, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class CustomImageEffect : MonoBehaviour {

    public Material effectMaterial;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, effectMaterial);
    }
}
