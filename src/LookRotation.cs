/*
 * Turns the object each frame to face the main camera, when there is one.
 */
using UnityEngine;
                
public class LookRotation : MonoBehaviour {
    void Update() 
    {
        if (Camera.main != null)
        {
            transform.LookAt(Camera.main.transform.position, -Vector3.down); 
        }   
    }        
}
