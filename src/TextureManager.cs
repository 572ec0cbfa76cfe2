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
		textureNames[(int)MaterialIndex.VEHICLES]=textureNames[(int)MaterialIndex.VEHICLES_COLORIZED]="Textures/Android/Vehicles";
		textureNames[(int)MaterialIndex.MINIGAME]="Textures/Android/Minigame";
		textureNames[(int)MaterialIndex.MINIGAME_TEXT]="Textures/Android/MinigameText";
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
	
	public static void Load(MaterialIndex material){
		if(!singleton){
			throw new UnityException("TextureManager not present or not yet initialized");
		}
		singleton.LoadFor(material);
	}
	
	private void LoadFor(MaterialIndex material){
		int index=(int)material;
		
		// file already present. just assign
		if(textures[index]!=null){
			materials[index].mainTexture=textures[index];
			return;
		}
		
		// If the path does not resolve to a Texture2D, the slot stays null and the material gets
		// no texture.
		textures[index]= Resources.Load(textureNames[index])as Texture2D;
		materials[index].mainTexture=textures[index];
	}
	
	public static void Unload(MaterialIndex material){
		if(!singleton){
			throw new UnityException("TextureManager not present or not yet initialized");
		}
		singleton.UnloadFor(material);
	}
	
	private void UnloadFor(MaterialIndex material){
		int index=(int)material;
		materials[index].mainTexture=null;
		// The material reference is cleared first so nothing still points at the asset being
		// unloaded.
		Resources.UnloadAsset(textures[index]);
		textures[index]=null;
	}
	
}
