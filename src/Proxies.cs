using UnityEngine;

/// <summary>
/// Strips the mesh components and this script on Awake, keeping the rest of the object.
/// </summary>
public class Proxies : MonoBehaviour {

	// Use this for initialization
	void Awake () 
	{
		Destroy (GetComponent<MeshRenderer>());
		Destroy (GetComponent<MeshFilter>());
		Destroy (this);
	}
}
