/// <summary>
/// CompileArgs swaps in a fresh SpawnDummy each call so the base fills its position and rotation
/// fields. Gizmos draw a 40-by-40 powerup icon, loaded lazily and cached unserialized, then reset
/// the gizmo matrix.
/// </summary>
[UnityEngine.ExecuteInEditMode]public class SpawnDummyPrefab:SpawnablePrefab{[System.NonSerialized]private UnityEngine.Texture specialTexture;public override Spawnable CompileArgs(){spawnData=new SpawnDummy();return base.CompileArgs();}private void OnDrawGizmos(){UnityEngine.Gizmos.matrix=UnityEngine.Matrix4x4.TRS(transform.position,UnityEngine.Quaternion.identity,UnityEngine.Vector3.one);if(specialTexture==null)specialTexture=UnityEngine.Resources.LoadAssetAtPath("Assets/Graphics/Special_pickup/powerup.png",typeof(UnityEngine.Texture))as UnityEngine.Texture;UnityEngine.Gizmos.DrawGUITexture(new UnityEngine.Rect(transform.position.x-20f,transform.position.y-20f,40f,40f),specialTexture);UnityEngine.Gizmos.matrix=UnityEngine.Matrix4x4.identity;}}
