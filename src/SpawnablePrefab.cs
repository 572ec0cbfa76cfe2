/// <summary>
/// Copies the transform into a Spawnable and back. CompileArgs creates one only when spawnData is
/// null, recording y as depth, x position and rotation x/y; Init rebuilds the position with z at
/// zero.
/// </summary>
public class SpawnablePrefab:UnityEngine.MonoBehaviour{protected Spawnable spawnData;public virtual Spawnable CompileArgs(){if(spawnData==null)spawnData=new Spawnable();spawnData.depth=transform.position.y;spawnData.xRot=transform.rotation.x;spawnData.yRot=transform.rotation.y;spawnData.xPos=transform.position.x;return spawnData;}public virtual void Init(Spawnable data){UnityEngine.Vector3 position=UnityEngine.Vector3.zero;position.y=data.depth;position.x=data.xPos;transform.position=position;UnityEngine.Vector3 rotation=UnityEngine.Vector3.zero;rotation.x=data.xRot;rotation.y=data.yRot;transform.rotation=UnityEngine.Quaternion.Euler(rotation);}}
