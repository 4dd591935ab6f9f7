/*
 * Each frame, in the editor too, writes the light transform's forward direction into the water
 * material's _WorldLightDir.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterLichtSource : MonoBehaviour {

	public Transform LichtSource;

	public Material WaterMaterial;

	
	// Update is called once per frame
	void Update () {
	
		if(LichtSource!=null&&WaterMaterial!=null)
		{
			WaterMaterial.SetVector("_WorldLightDir",LichtSource.rotation*Vector3.forward);
		}
	}
}
