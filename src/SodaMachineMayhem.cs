using System.Collections;
using UnityEngine;

public class SodaMachineMayhem : MonoBehaviour
{
	private const float MaxForce = 10f; // Max value of throw variables
	private const float MinForce = 5f; // Min value of throw variables
	private const int TotalCansToDispense = 12; // Total number of cans to dispense

	public GameObject sodaCan;
    public ForceMode mode;
    public Vector3 localForce;

    private Vector3 _globalForce;
    float dispenseDelay = 0.5f;

    // Use this for initialization
    void Start ()
    {
        StartCoroutine(dispenseAllCans());
    }

	IEnumerator dispenseAllCans ()
	{
        int cansDispensed = 0;
        GameObject can = null;
        Rigidbody rb = null;

        // TotalCansToDispense cans spawn, 0.5 s apart.
        while(cansDispensed < TotalCansToDispense)
        {
            can = Instantiate(sodaCan, this.transform.position, this.transform.rotation);

            rb = can.GetComponent<Rigidbody>();
            // Cans without a Rigidbody still count.
            if(rb != null)
            {
                // Multiplying by the matrix rotates and scales localForce by this transform
                // without adding its position.
                _globalForce = transform.localToWorldMatrix * localForce;
                rb.AddForce(_globalForce, mode);
            }
            cansDispensed++;

            yield return new WaitForSeconds(dispenseDelay);
        }
        yield return null;
    }
}
