/*
 * Keeps a welcome TextStripe reference and a string list; its Start and Update run no code.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogManager : MonoBehaviour
{
    [SerializeField]
    TextStripe stripeWelcome;

    List<string> m_ActiveDialog;

	void Start () 
	{
	    
	}
	
	void Update () 
	{
	}

    
}
