using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Text vault. Holds a list of localizable text items that
/// MUST be updated each time when changing the language.
/// </summary>
public class TextVault : MonoBehaviourSingletonPersistent<TextVault>
{
	private struct VaultData
	{
		public tk2dTextMesh textMesh;
		public string tid;
		public string param;
	};
	
	private List<VaultData> m_List = new List<VaultData>();
	
	/// <summary>
	/// Use this for initialization.
	/// </summary>
	private void Start()
	{
		if (m_List == null)
		{
			m_List = new List<VaultData>();
		}
	}

	/// <summary>
	/// Adds a text to the list of texts to localize.
	/// </summary>
	/// <param name="tid">Text identifier.</param>
    /// <param name="textMesh">The text mesh to update.</param>
    public static void AddText(string tid, tk2dTextMesh textMesh)
    {
        AddText(tid, null, textMesh);
    }

	/// <summary>
	/// Adds a text to the list of texts to localize.
	/// </summary>
	/// <param name="tid">Text identifier.</param>
	/// <param name="param">Optional text parameter.</param>
    /// <param name="textMesh">The text mesh to update.</param>
    public static void AddText(string tid, string param, tk2dTextMesh textMesh)
    {
    	// Only meshes that carry a FontTypeSetter component are registered. Any other mesh is
    	// ignored without notice, so its text won't follow language changes.
    	if (textMesh.gameObject.GetComponent<FontTypeSetter>() != null)
    	{
			// Check for duplicates.
			for (int i = 0; i < MonoBehaviourSingletonPersistent<TextVault>.Instance.m_List.Count; i++)
			{
				// Duplicates are found by mesh reference, so the first tid and param registered
				// for a mesh win and later calls for it are ignored.
				if (MonoBehaviourSingletonPersistent<TextVault>.Instance.m_List[i].textMesh == textMesh)
				{
					// Attempt to add an object that is already contained in the list. Bail out.
					return;
				}
			}
			// VaultData is a struct, so this entry is copied into the list and this local is not
			// kept.
			VaultData vault = new VaultData();
        	vault.textMesh = textMesh;
        	vault.tid = tid;
        	vault.param = param;
            MonoBehaviourSingletonPersistent<TextVault>.Instance.m_List.Add(vault);
		}
    }
    
    /// <summary>
    /// Updates all available texts with the currently valid language.
    /// </summary>
    public IEnumerator UpdateText()
    {
    	for (int i = 0; i < m_List.Count; i++)
    	{
    		VaultData data = m_List[i];
    		string text = null;
    		// A non-null param is put into the localized text with TextUtils.SetParameter. A null
    		// param uses the text as is.
    		if (data.param != null)
    		{
    			text = TextUtils.SetParameter(TextData.GetText(data.tid), data.param);
    		}
    		else
    		{
    			text = TextData.GetText(data.tid);
    		}
    		data.textMesh.text = text;
    	}
    	// Every registered mesh is updated before the single yield, so the whole language switch
    	// happens in one frame.
    	yield return null;
    }

	/// <summary>
	/// Clears the current list of text meshes.
	/// </summary>
	public static void ClearAll()
	{
		MonoBehaviourSingletonPersistent<TextVault>.Instance.m_List.Clear();
	}
}
