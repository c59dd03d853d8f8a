/*
 * Holds an array of savegame strings set in the Inspector.
 */
using UnityEngine;

public class SavegameFixer : MonoBehaviour
{
    public string[] savegames;

	void Start ()
    {
		
	}
}
