/*
 * Tries each atlas with the material at the same index, stopping at the first for which
 * TextureSplitter reports success.
 */
using UnityEngine;

public class MaterialManager : MonoBehaviour {
	[SerializeField] private tk2dSpriteCollectionData[] atlases;
	[SerializeField] private Material[] materials;
	
	private void OnDestroy() {
	}
	
	public void SetMaterial(GameObject target, string spriteName) {
		for (int i = 0; i < atlases.Length; i++) {
			if (TextureSplitter.SetAtlasMaterial(target, spriteName, materials[i], atlases[i])) return;
		}
	}
}
