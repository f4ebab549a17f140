/*
 * Reads and changes the materials on a GameObject and its direct children. GetMaterials collects
 * the shared materials of the root renderer and of each child renderer into one reused static
 * list, and most setters work through that list. Those setters change colour, alpha, textures or
 * shader on the shared Material objects themselves, so every renderer using one of them sees the
 * change. SetMaterial instead swaps the material slots on the renderers and skips children with
 * certain names. Shaders are chosen and filtered by name string, and properties are written by
 * shader property name.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialUtils
{
    /// <summary>
    /// These names are looked up with Shader.Find when switching shaders and compared with
    /// material.shader.name when filtering.
    /// </summary>
    private static string SHADER_NAME_DIFFUSE               = "Diffuse";
    private static string SHADER_REFLECTIVE_DIFFUSE         = "Reflective/Diffuse";
    private static string SHADER_REFLECTIVE_TRANSPARENT     = "Reflective/Transparent/Diffuse";
    private static string SHADER_REFLECTIVE_CUSTOM          = "Bravirix/CheapReflective";
    private static string SHADER_REFLECTIVE_CUSTOM_COLOR    = "Bravirix/CheapReflectiveColor";
    private static string SHADER_REFLECTIVE_CUSTOM_TRANSPARENT    = "Bravirix/CheapReflectiveTransparency";

    /// <summary>
    /// Shared buffers returned by GetMaterials and GetMainColors. Each call clears its list, so a
    /// caller must copy any result it wants to keep across another call.
    /// </summary>
    private static List<Material> m_TempMaterials = new List<Material>();
    private static List<Color> m_TempColors = new List<Color>();

    /// <summary>
    /// Every slot of the root renderer and of each direct child renderer gets the same material.
    /// Grandchildren are not visited, because iterating a Transform yields only its direct
    /// children.
    /// </summary>
    public static void SetMaterial(GameObject gameObject, Material material)
    {
        if (gameObject.GetComponent<Renderer>())
        {
            // The sharedMaterials array is filled and then assigned back to the renderer, which is
            // what makes the swap take effect.
            Material[] materials = gameObject.GetComponent<Renderer>().sharedMaterials;

            for (int i = 0; i < materials.Length; ++i)
            {
                materials[i] = material;
            }

            gameObject.GetComponent<Renderer>().sharedMaterials = materials;
        }

        foreach (Transform child in gameObject.transform)
        {
            string name = child.gameObject.name;

            // Children with these exact names keep their own materials. The comparison is
            // case-sensitive, which is why both "Afterburn" and "afterburn" are listed.
            if (!name.Equals("Trail") &&
                !name.Equals("TargetGlow") &&
                !name.Equals("ChargeGlow") &&
                !name.Equals("ShootEffect") &&
                !name.Equals("DangerIcon") &&
                !name.Equals("Afterburn") &&
                !name.Equals("afterburn"))
            {
                if (child.GetComponent<Renderer>())
                {
                    Material[] materials = child.GetComponent<Renderer>().sharedMaterials;

                    for (int i = 0; i < materials.Length; ++i)
                    {
                        materials[i] = material;
                    }

                    child.GetComponent<Renderer>().sharedMaterials = materials;
                }
            }
        }
    }

    /// <summary>
    /// Unlike SetMaterial, no child names are excluded here, and a material used in several slots
    /// appears once per slot. The method returns m_TempMaterials itself, not a copy.
    /// </summary>
    public static List<Material> GetMaterials(GameObject gameObject)
    {
        m_TempMaterials.Clear();

        if (gameObject.GetComponent<Renderer>())
        {
            Material[] materials = gameObject.GetComponent<Renderer>().sharedMaterials;

            for (int i = 0; i < materials.Length; ++i)
            {
                m_TempMaterials.Add(materials[i]);
            }
        }

        foreach (Transform child in gameObject.transform)
        {
            if (child.GetComponent<Renderer>())
            {
                Material[] materials = child.GetComponent<Renderer>().sharedMaterials;

                for (int i = 0; i < materials.Length; ++i)
                {
                    m_TempMaterials.Add(materials[i]);
                }
            }
        }

        return m_TempMaterials;
    }

    /// <summary>
    /// Colours line up by index with the GetMaterials order, one per material slot.
    /// </summary>
    public static List<Color> GetMainColors(GameObject gameObject)
    {
        m_TempColors.Clear();

        // GetMaterials clears m_TempMaterials but not m_TempColors, so this colour list survives
        // later GetMaterials calls.
        List<Material> materials = GetMaterials(gameObject);
        foreach (Material material in materials)
        {
            m_TempColors.Add(material.color);
        }

        return m_TempColors;
    }

    /// <summary>
    /// property names the shader colour to set, such as "_Color" or "_SpecColor"; the overload
    /// below writes material.color, which is the "_Color" property.
    /// </summary>
    public static void SetMainColor(GameObject gameObject, Color color, string property)
    {
        List<Material> materials = GetMaterials(gameObject);

        // An object with no renderer on itself or its children yields an empty list, and nothing
        // changes.
        if (materials.Count > 0)
        {
            foreach (Material material in materials)
            {
                material.SetColor(property, color);
            }
        }
    }

    public static void SetMainColor(GameObject gameObject, Color color)
    {
        List<Material> materials = GetMaterials(gameObject);

        if (materials.Count > 0)
        {
            foreach (Material material in materials)
            {
                material.color = color;
            }
        }
    }

    /// <summary>
    /// Takes channel values from 0 to 255 and keeps the existing alpha: 255, 128, 0 becomes (1,
    /// 0.502, 0).
    /// </summary>
    public static void SetMainColor(float r, float g, float b, Material material)
    {
        Color color = material.GetColor("_Color");
        color.r = r / 255.0f;
        color.g = g / 255.0f;
        color.b = b / 255.0f;
        material.color = color;
    }

    public static void SetReflectionColor(GameObject gameObject, Color color)
    {
        List<Material> materials = GetMaterials(gameObject);

        if (materials.Count > 0)
        {
            foreach (Material material in materials)
            {
                // Only the two built-in reflective shaders are touched; materials with any other
                // shader keep their "_ReflectColor".
                if (material.shader.name == SHADER_REFLECTIVE_DIFFUSE || material.shader.name == SHADER_REFLECTIVE_TRANSPARENT)
                {
                    material.SetColor("_ReflectColor", color);
                }
            }
        }
    }

    /// <summary>
    /// alpha overwrites the colour's own alpha before it is written as "_ReflTint". The coloured
    /// custom shader is not in this filter.
    /// </summary>
    public static void SetCustomReflectionColor(GameObject gameObject, Color color, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        if (materials.Count > 0)
        {
            foreach (Material material in materials)
            {
                if (material.shader.name == SHADER_REFLECTIVE_CUSTOM || material.shader.name == SHADER_REFLECTIVE_CUSTOM_TRANSPARENT)
                {
                    color.a = alpha;
                    material.SetColor("_ReflTint", color);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same filter as SetCustomReflectionColor: "_Cube" is replaced only on the plain and
    /// transparent custom reflective shaders.
    /// </summary>
    public static void SetCustomReflectionMap(GameObject gameObject, Cubemap reflectionMap)
    {
        List<Material> materials = GetMaterials(gameObject);

        if (materials.Count > 0)
        {
            foreach (Material material in materials)
            {
                if (material.shader.name == SHADER_REFLECTIVE_CUSTOM || material.shader.name == SHADER_REFLECTIVE_CUSTOM_TRANSPARENT)
                {
                    material.SetTexture("_Cube", reflectionMap);
                }
            }
        }
    }

    /// <summary>
    /// Alpha goes into material.color, that is the "_Color" property, of each material in the list.
    /// </summary>
    public static void SetAlpha(GameObject gameObject, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);
        foreach (Material material in materials)
        {
            SetAlpha(alpha, material);
        }
    }

    public static void SetAlpha(float alpha, Material[] materials)
    {
        for (int i = 0; i < materials.Length; ++i)
        {
            SetAlpha(alpha, materials[i]);
        }
    }

    public static void SetAlpha(float alpha, Material material)
    {
        Color color = material.color;
        color.a = alpha;
        material.color = color;
    }

    /// <summary>
    /// Writes "_MainTint" rather than "_Color", taking RGB from mainColor and alpha from the
    /// argument.
    /// </summary>
    public static void SetTint(float alpha, Color mainColor, Material material)
    {
        Color color = mainColor;
        color.a = alpha;
        material.SetColor("_MainTint", color);
    }

	/// <summary>
	/// Like the other SetTransparent and SetDiffuse helpers, this returns the shared
	/// m_TempMaterials list, and a null texture keeps each material's current one. The transparent
	/// overloads keep the current shader and only change texture, colour and alpha.
	/// </summary>
	public static List<Material> SetTransparentMaterial(GameObject gameObject, Texture mainTexture, float alpha)
	{
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; ++i)
        {
		    if (mainTexture != null)
		    {
                materials[i].mainTexture = mainTexture;
            }

            SetAlpha(alpha, materials[i]);
        }

        return materials;
	}

    public static List<Material> SetTransparentMaterial(GameObject gameObject, Color mainColor, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; ++i)
        {
            // The colour is set before the alpha, so the final alpha is the argument, not
            // mainColor.a.
            materials[i].color = mainColor;

            SetAlpha(alpha, materials[i]);
        }

        return materials;
    }

    public static List<Material> SetTransparentMaterial(GameObject gameObject, Texture mainTexture, Color mainColor, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; ++i)
        {
            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            materials[i].color = mainColor;

            SetAlpha(alpha, materials[i]);
        }

        return materials;
    }

    public static List<Material> SetTransparentSpecularMaterial(GameObject gameObject, Color mainColor, Color specularColor, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; ++i)
        {
            materials[i].color = mainColor;
            materials[i].SetColor("_SpecColor", specularColor);

            SetAlpha(alpha, materials[i]);
        }

        return materials;
    }

    /// <summary>
    /// mainColors is indexed by material position and needs at least as many entries as
    /// GetMaterials returns. A list from GetMainColors on the same unchanged object matches
    /// one-to-one.
    /// </summary>
    public static List<Material> SetTransparentSpecularMaterial(GameObject gameObject, List<Color> mainColors, Color specularColor, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; ++i)
        {
            materials[i].color = mainColors[i];
            materials[i].SetColor("_SpecColor", specularColor);

            SetAlpha(alpha, materials[i]);
        }

        return materials;
    }

    public static List<Material> SetTransparentReflectionMaterial(GameObject gameObject, Texture mainTexture, Cubemap reflectionMap, Color mainColor, Color reflectionColor, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; ++i)
        {
            // Shader.Find returns null if no shader with that name is found.
            materials[i].shader = Shader.Find(SHADER_REFLECTIVE_TRANSPARENT);

            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            materials[i].color = mainColor;
            materials[i].SetTexture("_Cube", reflectionMap);
            materials[i].SetColor("_ReflectColor", reflectionColor);

            SetAlpha(alpha, materials[i]);
        }
        return materials;
    }

    /// <summary>
    /// The diffuse helpers switch every material to the built-in "Diffuse" shader and force alpha
    /// to 1.
    /// </summary>
    public static List<Material> SetDiffuseMaterial(GameObject gameObject, Texture mainTexture)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; ++i)
        {
            materials[i].shader = Shader.Find(SHADER_NAME_DIFFUSE);

            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            SetAlpha(1.0f, materials[i]);
        }

        return materials;
    }

    public static List<Material> SetDiffuseMaterial(GameObject gameObject, Color mainColor)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; ++i)
        {
            materials[i].shader = Shader.Find(SHADER_NAME_DIFFUSE);
            // The colour-only overload clears the main texture, so only the colour remains.
            materials[i].mainTexture = null;
            materials[i].color = mainColor;

            SetAlpha(1.0f, materials[i]);
        }

        return materials;
    }

	public static List<Material> SetDiffuseMaterial(GameObject gameObject, Texture mainTexture, Color mainColor)
	{
        List<Material> materials = GetMaterials(gameObject);
        
        for (int i = 0; i < materials.Count; ++i)
        {
            materials[i].shader = Shader.Find(SHADER_NAME_DIFFUSE);

		    if (mainTexture != null)
		    {
                materials[i].mainTexture = mainTexture;
            }

		    materials[i].color = mainColor;

            SetAlpha(1.0f, materials[i]);
        }

        return materials;
	}

    /// <summary>
    /// Opaque counterpart of SetTransparentReflectionMaterial: it sets the same properties on
    /// "Reflective/Diffuse" with alpha fixed at 1.
    /// </summary>
    public static List<Material> SetReflectionMaterial(GameObject gameObject, Texture mainTexture, Cubemap reflectionMap, Color mainColor, Color reflectionColor)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; ++i)
        {
            materials[i].shader = Shader.Find(SHADER_REFLECTIVE_DIFFUSE);

            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            materials[i].color = mainColor;
            materials[i].SetTexture("_Cube", reflectionMap);
            materials[i].SetColor("_ReflectColor", reflectionColor);

            SetAlpha(1.0f, materials[i]);
        }

        return materials;
    }

    /// <summary>
    /// Only the shader, the texture and the "_Cube" map change; colours and alpha are left as they
    /// were, and withColor picks the coloured shader variant.
    /// </summary>
    public static List<Material> SetCustomReflectionMaterial(GameObject gameObject, Texture mainTexture, Cubemap reflectionMap, bool withColor)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; ++i)
        {
            if (withColor)
            {
                materials[i].shader = Shader.Find(SHADER_REFLECTIVE_CUSTOM_COLOR);
            }
            else
            {
                materials[i].shader = Shader.Find(SHADER_REFLECTIVE_CUSTOM);
            }

            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            materials[i].SetTexture("_Cube", reflectionMap);
        }

        return materials;
    }

    public static List<Material> SetCustomReflectionTransparentMaterial(GameObject gameObject, Texture mainTexture, Cubemap reflectionMap, Color mainColor, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; ++i)
        {
            materials[i].shader = Shader.Find(SHADER_REFLECTIVE_CUSTOM_TRANSPARENT);

            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            materials[i].SetTexture("_Cube", reflectionMap);

            // mainColor is a struct copy, so setting its alpha does not reach the caller. It
            // becomes "_ReflTint", and "_Color" is left unchanged.
            mainColor.a = alpha;

            materials[i].SetColor("_ReflTint", mainColor);
        }
        return materials;
    }

}
