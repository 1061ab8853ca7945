using UnityEngine;

/// <summary>
/// Adds no behaviour beyond the base checks.
/// </summary>
public class Obstacle_TriggerAnimation : Obstacle_Base {
}
