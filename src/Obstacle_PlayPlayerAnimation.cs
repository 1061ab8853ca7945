/*
 * Adds no behaviour. Hits only run the base handling, which marks it as triggered.
 */
using UnityEngine;

public class Obstacle_PlayPlayerAnimation : Obstacle_Base {
}
