/*
 * Shows the assigned camera only in the CrazyBattle game mode and sends its output into a render
 * texture the size of the screen. When a material is set, OnRenderImage blits that texture through
 * the material's first pass.
 */
using UnityEngine;

public class CameraEffect : MonoBehaviour
{
    public Material mat    = null;
    public Camera   cam    = null;
    RenderTexture   texture;

    private void Start()
    {
        if (GameMode.CurGameMode == eGameMode.CrazyBattle)
            UIHelper.SetVisible(cam.gameObject,true);
        else
            UIHelper.SetVisible(cam.gameObject, false);



        // The 24-bit depth texture is sized once, in Start.
        texture = new RenderTexture(Screen.width, Screen.height, 24);
        
        //赋值给摄像机
        cam.targetTexture = texture;
    }
    
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (mat)
        {
            Graphics.Blit(texture, destination, mat, 0);
        }
    }

    void OnDisabled()
    {
        texture.Release();
    }
}
