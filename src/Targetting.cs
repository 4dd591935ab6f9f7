using UnityEngine;

/// <summary>
/// The player's aiming; CameraZoom tells it which zoom mode the view is in.
/// </summary>
public class Targetting : MonoBehaviour
{
    public CameraZoom.ZoomType zoomType;
}
