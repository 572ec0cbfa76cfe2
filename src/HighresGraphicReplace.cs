using UnityEngine;

/// <summary>
/// FORCE_HIGHRES is the HD choice of the graphics select scene; STAGED_LOADING makes loading wait for a tap between stages.
/// In the loading scene, when HD was chosen, points every material at its high-resolution texture (its SD path + HD_SUFFIX).
/// Its Awake must run after TextureManager's, which sets some paths, and before Preloader's, which loads the first textures.
/// </summary>
public class HighresGraphicReplace : MonoBehaviour
{
	public const string HD_SUFFIX = "_HD";
	public static bool FORCE_HIGHRES = false;
	public static bool STAGED_LOADING = false;
	public TextureManager textureManager;
	
	private void Awake()
	{
		// SD keeps the paths as they are.
		if(!FORCE_HIGHRES) return;
		for(int i = 0; i < textureManager.textureNames.Length; i++)
			TextureManager.ReplaceWith((MaterialIndex)i, textureManager.textureNames[i] + HD_SUFFIX);
	}
}
