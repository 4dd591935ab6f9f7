/*
 * Behavior Designer action that steers an aircraft toward a shared target on each tick. It fails
 * when the target is unset and otherwise keeps running, turning left or right until the target is
 * within 10 degrees, then heading forward.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using BehaviorDesigner.Runtime;

[TaskCategory("WarShip/AirCraft/Movement")]
public class TurnToTarget : Action
{
    public SharedTransform Target;

    AirCraftController craft;

    public override void OnAwake()
    {
        craft = gameObject.GetComponent<AirCraftController>();
    }

    public override TaskStatus OnUpdate()
    {
        if (Target.Value == null)
            return TaskStatus.Failure;

        float angle = Vector3.Angle(gameObject.transform.forward, Target.Value.position - transform.position);
        Vector3 cross = Vector3.Cross(gameObject.transform.forward, Target.Value.position - transform.position);

        if (angle > 10)
        {
            // In Unity's axes, the cross product of forward and a direction to the right has
            // positive y, so negative y means the target is on the left.
            if (cross.y < 0)
                craft.TurnLeft();
            else
                craft.TurnRight();
        }
        else
        {
            craft.HeadForward();
        }

        return TaskStatus.Running;

    }
}
