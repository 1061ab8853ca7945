using UnityEngine;
 
public class rotateConstantLocal : MonoBehaviour {
 
    /// <summary>
    /// Wrap limit; clampRotation subtracts it once, so 365 becomes 5 while -10 stays -10.
    /// </summary>
    const float FullCircle = 360f;
    /// <summary>
    /// Angles accumulate here instead of being read back from the transform, whose Euler readout
    /// can change form.
    /// </summary>
    Vector3 currentEulerValue;
 
	// Rotation speed in each axis.
	public Vector3 EulerSpeed = Vector3.zero;
	public float scaleSpeed = 3f;
 
    void Start () {
        
        // store the initial rotation
        currentEulerValue = transform.rotation.eulerAngles;     
    }
 
    /// <summary>
    /// At EulerSpeed.y 10 and scaleSpeed 3, y advances 30 degrees per second.
    /// </summary>
    void Update () {
        // keep updating the current angle by the angle added by Euler speed
        // scaole the Euler speed by delta time and scaleSpeed
        currentEulerValue += EulerSpeed * Time.deltaTime * scaleSpeed;
        
        // clamping the rotation not necessary but useful in some cases.
        currentEulerValue.x = clampRotation(currentEulerValue.x);
        currentEulerValue.y = clampRotation(currentEulerValue.y);
        currentEulerValue.z = clampRotation(currentEulerValue.z);
        
        // everything is up to date, assign back to the transform rotation variable
        transform.rotation = Quaternion.Euler(currentEulerValue);
    }
    
    //Not required, but keeps values in the sensible range that make the start angles easier to see in the inspector due to the lower numbers
    float clampRotation (float curAngle){
        //Return same value if its not past the full circle
        if(curAngle < FullCircle){
            return curAngle;
        }

        //Subtract 360 and return, this equals the equivelent rotation in clamped form
        return curAngle - FullCircle;
    }
}
