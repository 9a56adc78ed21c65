/// <summary>
/// The delegates that states, transitions and state machines are built from.
/// </summary>
public delegate void Action();
public delegate bool Trigger();
public delegate void TriggerAction(TriggerEvent triggerEvent);
public delegate void CollisionAction(UnityEngine.Collision collision);
