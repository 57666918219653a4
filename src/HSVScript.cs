/*
 * Feeds Hue into the material's _Hue and blits each rendered camera image through it.
 */
using UnityEngine;

public class HSVScript : MonoBehaviour
{
	public Material Material;
	public float Hue;

	private void Update()
	{
		Material.SetFloat("_Hue", Hue);
	}
	
	private void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		Graphics.Blit(src, dest, Material);
	}
}
