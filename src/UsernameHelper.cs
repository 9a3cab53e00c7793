/*
 * Exposes the last enabled object as Instance and offers username utilities.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UsernameHelper : MonoBehaviour
{

    public static UsernameHelper Instance;

    Dictionary<String, int> EmojiCodeLookup;

    void OnEnable()
    {
        Instance = this;
    }

	// Use this for initialization
    [RuntimeInitializeOnLoadMethod]
	void Start ()
    {
	    
	}

    public void PopulateEmojiList()
    {
    }

    /// <summary>
    /// Returns six strings, each "_".
    /// </summary>
    public string[] GenerateRandomUsername()
    {
        string[] rval = new string[6];
        System.Random rand = new System.Random();
        for(int k = 0; k < rval.Length; k++)
        {
            rval[k] = "_";
        }

        return rval;
    }

    /// <summary>
    /// Copies "Triangul8." followed by the player's name to the system clipboard through a
    /// TextEditor.
    /// </summary>
    public void CopyUsername()
    {
        TextEditor te = new TextEditor();
        te.text = "Triangul8." + PlayerState.Instance.Name;
        te.SelectAll();
        te.Copy();
    }

    /// <summary>
    /// Returns 0 for any input.
    /// </summary>
    public int EmojiToIndexNumber(string ASingleEmoji)
    {
        return 0;
    }

}
