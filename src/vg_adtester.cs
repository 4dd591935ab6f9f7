/*
 * Ad test hooks whose public methods can be bound to UI events but have empty bodies.
 */
using UnityEngine;

public class vg_adtester : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}

    public void showad()
    {
    }

    public void showadmob() {
    }

    public void showunity()
    {
    }

    public void showownad()
    {
    }

    public void showpagead()
    {
    }

    public void showfbad()
    {
    }

}
