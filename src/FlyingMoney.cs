/*
 * Does nothing at runtime: its Start and Update bodies are empty.
 */
using UnityEngine;

public class FlyingMoney : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
