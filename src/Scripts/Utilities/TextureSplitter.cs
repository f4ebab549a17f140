/*
 * Applies material to target and sets its main texture offset to the first UV of the named atlas
 * sprite; returns false without changes if the sprite is not found.
 */
using UnityEngine;

public class TextureSplitter
{
	public static bool SetAtlasMaterial( GameObject target, string spriteName, Material material, tk2dSpriteCollectionData atlas )
	{
		tk2dSpriteDefinition itemSpec = atlas.GetSpriteDefinition( spriteName );
		if( itemSpec == null )
		{
			return false;
		}
		
		target.GetComponent<Renderer>().material = material;
		
		material.SetTextureOffset( "_MainTex", itemSpec.uvs[ 0 ] );
		return true;
	}
}
