/*
 * Supplies Alley.FillAlley with a minimum count of bottom floors to leave unfilled.
 */
using UnityEngine;

public class AlleyGround : MonoBehaviour
{
	public int height;
}
