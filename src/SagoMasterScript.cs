/*
 * Draws the camera's rendered image to the output through material mat, as a full-screen effect.
 */
using UnityEngine;
 
public class SagoMasterScript : MonoBehaviour {
 
    public Material mat;
 
    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src, dest, mat);
    }
}
