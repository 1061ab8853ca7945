/*
 * Stores one prefab reference on a GameObject and defines no behaviour of its own.
 */
using UnityEngine;


public class ManagedPoolObject : MonoBehaviour
{
	public GameObject managedPrefab;
	
	public ManagedPoolObject() {
	}
}
