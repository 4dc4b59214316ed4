/*
 * Hides this character's skinned meshes except three named heads, then copies each skinned mesh
 * from the equipment object onto this character and deactivates that source. Bones are rebound by
 * name in this object's own hierarchy. ApplyEquipment does this once; SetEquipment swaps the
 * source and then applies.
 */
using UnityEngine;

public class SwitchEquipment : MonoBehaviour {
	public GameObject shorty;
	private GameObject equipmentObject;
	private bool hasEquipment;
	private bool applied;
	
	void Start () {
		
	}
	
	public void ApplyEquipment()
	{
		// Applying is one-shot, so a later SetEquipment changes shorty but adds nothing.
		if(applied) {
			return;
		}
		var meshRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (var meshRenderer in meshRenderers) {	
			// Renderers with these names stay visible; all others under this object are hidden.
			switch (meshRenderer.name) {
				case "US_head_soldier":
				case "Soviet_head_soldier_B":
				case "British_head_soldier":
						continue;
			}
			meshRenderer.enabled = false;
		}
		AddEquipment();
		applied = true;
	}
	
	public void SetEquipment(GameObject equipment){
		shorty = equipment;
		ApplyEquipment();
	}

	void AddEquipment(){
		Debug.Log ("AddEquipment!");
		hasEquipment = true;
		var meshRenderers = shorty.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (var meshRenderer in meshRenderers) {
			CopyRenderer(meshRenderer);
		}
		shorty.SetActiveRecursively(false);
	}

	void RemoveEquipment(){
		Debug.Log ("RemoveEquipment!");
		hasEquipment = false;
		Destroy(equipmentObject);
		shorty.SetActiveRecursively(true);
	}
	
	void CopyRenderer(SkinnedMeshRenderer source)
	{
		equipmentObject = new GameObject(source.gameObject.name);
		equipmentObject.transform.parent = transform;
		var smr =equipmentObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		var bones = new Transform[source.bones.Length];
		for (int i = 0; i < source.bones.Length; i++)
		{
			 // Matching bones by name makes the copy deform with this skeleton; a name not found
			 // leaves a null entry.
			 bones[i] = FindBone(source.bones[i].name, transform);
		}
		smr.bones = bones;
		smr.sharedMesh = source.sharedMesh;
		smr.materials = source.materials;
	}
	
 	Transform FindBone(string boneName, Transform root)
	{
		// Depth-first search that checks the root before its children and returns the first match,
		// or null.
		if(root.name == boneName){
			return root.transform;
		}
		foreach(Transform child in root)
		{
			var found = FindBone(boneName, child);
			if(found!=null){
				return found;
			}
		}
		return null;
    }
}
