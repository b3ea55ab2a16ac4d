/*
 * Copies each rendered camera frame to the output through invertMat, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraInvertColor : MonoBehaviour
{

	public Shader invertShader;
	public Material invertMat;

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		Graphics.Blit(src, dest, invertMat);
	}

}
