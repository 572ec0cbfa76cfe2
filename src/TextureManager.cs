using UnityEngine;

/// <summary>
/// As some textures are rarely used, they can be flushed from memory.
/// They are loaded and unloaded on demand. The performance cost should be rather low.
/// </summary>
public class TextureManager : MonoBehaviour {
	private static TextureManager singleton;
	public Material[] materials;
	public string[] textureNames;
	private Texture2D[] textures;
	private Texture2D emptyTex;
	
	/// <summary>
	/// Awake is called when the script instance is being loaded
	/// </summary>
	private void Awake(){
		DontDestroyOnLoad(gameObject);
		singleton=this;

		emptyTex=new Texture2D(2,2);

		textures=new Texture2D[materials.Length];
		// These entries are overwritten at startup regardless of inspector values, so the array
		// needs at least 38 entries.
		textureNames[27]=textureNames[28]="Textures/Android/Vehicles";
		textureNames[36]="Textures/Android/Minigame";
		textureNames[37]="Textures/Android/MinigameText";
	}
	
	/// <summary>
	/// Clears material textures on quit so loaded textures are not left assigned to the shared
	/// materials.
	/// </summary>
	private void OnApplicationQuit(){
		for(int i=0; i<materials.Length; i++){
			materials[i].mainTexture=null;
		}
	}
	
	/// <summary>
	/// Changes the path used on the next load only; a texture already cached keeps being assigned.
	/// </summary>
	public static void ReplaceWith(MaterialIndex material, string textureName){
		singleton.textureNames[(int)material]=textureName;
	}
	
	public static void Load(MaterialIndex materialName){
		if(!singleton){
			throw new UnityException("TextureManager not present or not yet initialized");
		}
		singleton.LoadFor(materialName);
	}
	
	private void LoadFor(MaterialIndex materialName){
		int mno=(int)materialName;
		
		// file already present. just assign
		if(textures[mno]!=null){
			materials[mno].mainTexture=textures[mno];
			return;
		}
		
		// If the path does not resolve to a Texture2D, the slot stays null and the material gets
		// no texture.
		textures[mno]= Resources.Load(textureNames[mno])as Texture2D;
		materials[mno].mainTexture=textures[mno];
	}
	
	public static void Unload(MaterialIndex materialName){
		if(!singleton){
			throw new UnityException("TextureManager not present or not yet initialized");
		}
		singleton.UnloadFor(materialName);
	}
	
	private void UnloadFor(MaterialIndex materialName){
		int mno=(int)materialName;
		materials[mno].mainTexture=null;
		// The material reference is cleared first so nothing still points at the asset being
		// unloaded.
		Resources.UnloadAsset(textures[mno]);
		textures[mno]=null;
	}
	
}
