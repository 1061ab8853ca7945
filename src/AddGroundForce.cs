using UnityEngine;

public class AddGroundForce : MonoBehaviour {
	
	public GameObject crackedGroundPrefab;
	public GameObject divotGrassGroundPrefab;
	
	public string rigidBodyName = "Root";
	
	
	public bool affectOtherObjects = true;
	
	private Rigidbody rb;
	private Rigidbody rbInRange;
		
	private GameObject crackedGround;
	
	//Only used when affecting other objects on collide
	private float power = 10.0f;
	private float radius = 0.9f;
	private float upForce = 0.5f;
	
	//Grass area
	private const float MinGrass_X = -37.79f;
	private const float MaxGrss_X = 51.94f;

	private void OnCollisionEnter(Collision other)
	{
		//ignore multiple coliisions with the ground
		if ( crackedGround != null )
		{
			return;
		}
		
		rb = other.gameObject.GetComponent<Rigidbody>();
		if ( rb != null && other.gameObject.name == rigidBodyName)
		{
			Debug.Log("We are coming in here...1");

			// Slow touches, below 0.6 units per second, leave no mark.
			if (rb.velocity.magnitude < 0.6f)
			{
				return;
			}

			Debug.Log("We are coming in here...2");

			Vector3 instantiatePos = other.gameObject.transform.position; //Doing this, don't have to clone the position
			Quaternion convertedQuat = Quaternion.identity;
			
			// Fixed ground height so the decal sits on the floor whatever part of the body hit.
			instantiatePos.y = -0.49f;
			convertedQuat = Quaternion.Euler(0.0f, Random.Range(0.0f, 360.0f), 0.0f);


			// Inside the grass x range the landing is on grass, which uses the divot prefab's own
			// rotation rather than a random spin.
			if (instantiatePos.x >= MinGrass_X && instantiatePos.x <= MaxGrss_X)
			{
				crackedGround = Instantiate(divotGrassGroundPrefab, instantiatePos, divotGrassGroundPrefab.transform.rotation);
			}
			else
			{
				//instantiate with a random rotation
				crackedGround = Instantiate(crackedGroundPrefab, instantiatePos, convertedQuat);
			}
			
			//Only knock off other objects when enabled
			if ( !affectOtherObjects )
			{
				return;
			}
			
			Debug.Log("We are coming in here...3");
			
			//now the fun can begin
			Collider[] colliders = Physics.OverlapSphere(instantiatePos, radius);
			foreach( Collider hit in colliders )
			{
				rbInRange = hit.GetComponent<Rigidbody>();
				// The landing body itself is excluded so only nearby objects are thrown.
				if (rbInRange != null && rbInRange != rb)
				{
					rbInRange.AddExplosionForce(power, instantiatePos, radius, upForce, ForceMode.Impulse);
				}
			}
		}
	}
	
	private void OnDisable()
	{
		if ( crackedGround != null )
		{
			Destroy(crackedGround);
		}
	}
}
