/// <summary>
/// Where a helper takes its value from: the one selected in the inspector, an entity variable,
/// this entity, an entity found by tag, or the value handed over in a message.
/// </summary>
public enum TargetOrigin { Selected, Variable, This, Tag, Message }

/// <summary>
/// Whether a variable holds the entity component itself, or the entity to look it up on.
/// </summary>
public enum ComponentOrigin { Direct, Entity }

public enum ValueOrigin { Selected, Variable }

public enum CommonType { Bool, EntityController, Float, Int, String, Transform, Vector3, UncommonType }

/// <summary>
/// How PropulsionOmniForce turns a goal position into a velocity; Seek heads straight for it.
/// </summary>
public enum MovementSteering { Seek, Arrive, Smooth }

/// <summary>
/// Whether a targeter's output is left out, given as is, or reversed.
/// </summary>
public enum OutputType { None = 0, True, Reversed }
