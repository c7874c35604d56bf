using UnityEngine;

/// <summary>
/// Abstract, and adds nothing to Behaviour.
/// </summary>
public abstract class SeekTillTargetBehaviour : Behaviour
{
}
