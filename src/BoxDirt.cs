/*
 * A dirt patch that fades as it is cleaned. Its charge starts at 1, and OnClean subtracts from it
 * and sets the alpha of a fresh material copy to match. At or below 0.5 the patch hides itself and
 * resets to 1. The material is taken from the projector, then visibleObject's renderer, then its
 * own renderer, and Restore puts the original material back.
 */
using UnityEngine;

public class BoxDirt : MonoBehaviour
{
	public float	charge
	{
		get; protected set;
	}

	public GameObject visibleObject = null;

	Projector projector;
	Material matOrg;

	void Start ()
	{
		charge = 1f;
		projector = GetComponent<Projector>();
		if(projector != null)
		{
			matOrg = projector.material;
		}
		else if(visibleObject != null && visibleObject.GetComponent<Renderer>() != null)
		{
			matOrg = visibleObject.GetComponent<Renderer>().material;
		}
		else if(GetComponent<Renderer>() != null)
		{
			matOrg = GetComponent<Renderer>().material;
		}
		else
		{
			Debug.LogError("Dirt has neither projector nor renderer");
		}

		enabled = false;
	}

	/// <summary>
	/// With charge 1, cleaning by 0.3 gives alpha 0.7. A second 0.3 gives 0.4, which hides the
	/// patch and resets the charge to 1, so the copy is made fully opaque again.
	/// </summary>
	public bool OnClean(float _value)
	{
		bool cleaned = false;

		charge -= _value;
		if(charge <= 0.5f)
		{
			gameObject.SetActive(false);
			cleaned = true;
			charge = 1f;
		}

		if(projector != null)
		{
			projector.material = new Material(matOrg);
			projector.material.color = new Color(matOrg.color.r, matOrg.color.g, matOrg.color.b, charge);
		}
		else if(visibleObject != null && visibleObject.GetComponent<Renderer>() != null)
		{
			visibleObject.GetComponent<Renderer>().material = new Material(matOrg);
			visibleObject.GetComponent<Renderer>().material.color = new Color(matOrg.color.r, matOrg.color.g, matOrg.color.b, charge);
		}
		else if(GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().material = new Material(matOrg);
			GetComponent<Renderer>().material.color = new Color(matOrg.color.r, matOrg.color.g, matOrg.color.b, charge);
		}

		return cleaned;
	}

	/// <summary>
	/// The original material replaces the faded copy, and the patch becomes active again at full
	/// charge.
	/// </summary>
	public void Restore()
	{
		charge = 1f;
		gameObject.SetActive(true);
		if(projector != null)
		{
			projector.material = matOrg;
		}
		else if(visibleObject != null && visibleObject.GetComponent<Renderer>() != null)
		{
			visibleObject.GetComponent<Renderer>().material = matOrg;
		}
		else if(GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().material = matOrg;
		}
	}
}
