/*
 * Passes each rendered camera frame through the material's shader, including in edit mode.
 */
using UnityEngine;
[ExecuteInEditMode]
public class CameraFade : MonoBehaviour {

	public Material mat;

	void OnRenderImage(RenderTexture src, RenderTexture dest){
		Graphics.Blit (src,dest,mat);
	}
}
