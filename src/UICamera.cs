/*
 * Renders a second camera into a cleared, screen-sized temporary texture, passes it to the
 * material as _LiquidTex, then blits this camera's image through the material.
 */
using UnityEngine;

public class UICamera : MonoBehaviour
{

    public Material _material;
    public Camera _liquidCamera;

    void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		RenderTexture rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 32);
		RenderTexture.active = rt;
		GL.Clear(false, true, Color.clear);
		RenderTexture.active = null;

		_liquidCamera.targetTexture = rt;
		_liquidCamera.Render();
		_liquidCamera.targetTexture = null;
		_material.SetTexture("_LiquidTex", rt);
		Graphics.Blit(src, dest, _material);

		// Releasing after the blit returns the temporary texture to the pool on every frame.
		RenderTexture.ReleaseTemporary(rt);
	}
}
