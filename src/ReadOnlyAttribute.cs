/*
 * An empty PropertyAttribute that only marks fields; it carries no data.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
	
}
