/*
 * Base for storage components whose data is loaded by calling ImportData.
 */
using UnityEngine;

public abstract class ImportableStorage: MonoBehaviour
{
	public abstract void ImportData();
}
