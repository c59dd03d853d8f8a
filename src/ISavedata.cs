/*
 * Base for components that save and restore their state as text.
 */
using UnityEngine;

public abstract class ISavedata : MonoBehaviour {
	
	public int saveId;

	public abstract string GetSaveData();
	public abstract void SetSaveData(char _version, string _in);	
	
} // ISavedata
