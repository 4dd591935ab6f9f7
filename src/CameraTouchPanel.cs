using UnityEngine;
using UnityEngine.EventSystems;
 
/// <summary>
/// Turns horizontal drag into a yaw rotation with momentum that decays each time GetRotation is
/// called.
/// </summary>
public class CameraTouchPanel : 
    MonoBehaviour,
    IPointerDownHandler, IPointerUpHandler, IDragHandler
{
 
    public bool Invert;
    public float drag = 50.0f;
    public Vector2 force;
    public float multiplier = 10.0f;
    protected Quaternion rotation;
 
    void Awake()
    {
        rotation = Quaternion.identity;
    }
 
    public void OnDrag(PointerEventData eventData)
    {
        // Drag adds to force, scaled by frame time and multiplier.
        this.force += eventData.delta * Time.deltaTime * this.multiplier;
    }
 
    public void OnPointerDown(PointerEventData eventData)
    {
    }
 
    public void OnPointerUp(PointerEventData eventData)
    {
    }
 
    public Quaternion GetRotation()
    {
        // Decay runs here, so force only fades while GetRotation is polled; drag*deltaTime is held
        // at 1, so a long frame (e.g. 50 at 0.03 s gives 1.5) stops the force instead of reversing it.
        this.force -= (this.force * Mathf.Min(this.drag * Time.deltaTime, 1f));
 
        float turn = !Invert ? this.force.x : -this.force.x;
        Vector3 angles = this.rotation.eulerAngles;
        // Accumulates yaw only; pitch and roll are always zero.
        this.rotation = Quaternion.Euler(0, turn + angles.y, 0);
 
        return this.rotation;
    }
}
