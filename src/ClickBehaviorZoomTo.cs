using UnityEngine;

/// <summary>
/// Prints a message when it receives OnUserClick, which ClickRayCast sends.
/// </summary>
public class ClickBehaviorZoomTo : MonoBehaviour
{	
    public void OnUserClick()
	{
		print( "clicked on object with click behavior zoom to" );
	}
}
