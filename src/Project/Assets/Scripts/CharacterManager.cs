/*
 * Drives a set of Character slider elements by their ECharacter type. Update keeps retrying Init
 * until no character reports SettingPositions, then hides them all once. After that, ShowCharacter
 * and HideCharacter fade characters in or out by type.
 */
using UnityEngine;

public class Character : SliderElement
{
    [SerializeField]
    ECharacter character;

    public ECharacter Type
    {
        get
        {
            return character;
        }
    }
}

public class CharacterManager : MonoBehaviour
{
	[SerializeField]
	private Character[] characters;

	/// <summary>
	/// True while startup is still pending; Initialized reports its inverse.
	/// </summary>
	private bool m_Init = true;

    public bool Initialized
    {
        get
        {
            return !m_Init;
        }
    }

	private void Update()
	{
		if (m_Init)
		{
			Init();
		}
	}

	/// <summary>
	/// Sets the flag back to true if any character is still positioning, so the next Update tries
	/// again. Only a pass in which none is positioning hides every character.
	/// </summary>
	private void Init()
	{
		m_Init = false;
		for (int i = 0; i < characters.Length; ++i)
		{
			if (characters[i].SettingPositions)
			{
				m_Init = true;
				break;
			}
		}

		if (!m_Init)
		{
			for (int i = 0; i < characters.Length; ++i)
			{
				characters[i].SetFade(false, true);
			}
		}
	}

	public void ShowCharacter(ECharacter type)
	{
		// Fades out each character that is shown or moving in before fading in the requested one,
		// so a visible target is faded out and back in. Only the first character with a matching
		// type is faded in.
		foreach (var i in characters)
		{
			if (i.State == ETransitionState.Default || i.State == ETransitionState.MovingIn)
			{
				i.SetFade(false, false);
			}
		}
		
		foreach (var i in characters)
		{
			if (i.Type == type)
			{
				i.SetFade(true, false);
                break;
			}
		}
	}

	public void HideCharacter(ECharacter type)
	{
		foreach (var i in characters)
		{
			if (i.Type == type)
			{
				i.SetFade(false, false);
                break;
			}
		}
	}
}
