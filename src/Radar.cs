using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System;
using WelbeVel.Utility;
using WelbeVel.Singleton;

/// <summary>
/// Rotates the radar to the player's heading and places a blip for each tracked transform.
/// </summary>
public class Radar : MonoBehaviour
{
    public RectTransform thisRadar;
    public Image EnemyPrefab;
    public Image AllyPrefab;
    public Image DestinationPrefab;
    public RectTransform Map;
    public AnimationCurve radarDistance;

    protected Transform player;

    protected List<Blip> Blips = new List<Blip>(); // List of all active blips: enemies, friends, detectables... whatever is added through SetEntitiy
    float Radius = 100; // will be set from the width of the radar Image. This is for limiting how close to the edge the blips can be.
    public float Zoom = 1;
    bool initialized =false;


    #region Methods

    protected virtual void Initialize()
    {
        SetRadar(); // calculates Radius.
        initialized = true;
    }

    public void SetRadar()
    { // gets the radar image size to set the Radius max that blips can be put to
        Vector2 size = thisRadar.sizeDelta;
        // Width 300 gives Radius 200, so blips sit at most 133.3 units from centre.
        Radius = size.x / 1.5f;
    }

    public void ResetRadar()
    {
        foreach (Blip b in Blips)
        {
            Destroy(b.image.gameObject);
        }
        Blips.Clear();    
    }

    // Adds a blip for the given transform.
    protected void SetEntitiy(Transform enemy, Image blipPrefab)
    {
        Blip b = new Blip();

        b.target = enemy;
        b.image = GameObject.Instantiate(blipPrefab, blipPrefab.transform.parent);
        b.image.gameObject.SetActive(true);
        ResetBlip(b);

        Blips.Add(b);
    }

    protected void RemoveEntity(Transform enemy)
    {
        Blip b = Blips.Find(x => x.target == enemy);
        if(b != null)
        {
            Blips.Remove(b);
            Destroy(b.image.gameObject);
        }
    }

    private void RemoveEntity(Blip blip)
    {
        Blips.Remove(blip);
        Destroy(blip.image.gameObject);
    }

    public void ResetBlip(Blip blip)
    {
        blip.image.color = Color.white;
    }

    void FixedUpdate()
    {
        if (initialized)
            UpdateRadar();
    }

    public void UpdateRadar()
    {
        // Rotation should be around Z axis.
        thisRadar.transform.localEulerAngles = new Vector3(0, 0, GetPlayerRotation());
        Blip blip;
        Vector2 playerVector = default (Vector2);
        // Removing inside this loop shifts the list, so the blip after a removed one waits until
        // the next step.
        for (int i = 0; i < Blips.Count; i++)
        {
            blip = Blips[i];
            if (blip.target == null)
            {
                RemoveEntity (blip); // since the transform isn't available anymore, remove it.
            }
            else // blip is fine, time to work its magic.
            {
                // Blip turns against the target's yaw to match the rotating radar.
                blip.image.transform.localEulerAngles = new Vector3(0, 0, -blip.target.eulerAngles.y);

                // We need to provide 2d vectors for the math part so hence we removed y and work with x and z.
                playerVector.x = player.position.x;
                playerVector.y = player.position.z;

                // World XZ offset from the player, divided by Zoom and capped at two thirds of
                // Radius.
                Vector3 flat = new Vector2(blip.target.position.x, blip.target.position.z) - playerVector;
                float mag = flat.magnitude / Zoom;
                flat.Normalize ();
                flat *= mag > Radius/3*2 ? Radius/3*2: mag;

                blip.image.transform.localPosition = flat;
                
            }
        }
    }

    protected virtual float GetPlayerRotation()
    {
        return player.localEulerAngles.y;
    }
    #endregion

    [Serializable]
    public class Blip
    {
        public Transform target;
        public Image image;
    }
}
