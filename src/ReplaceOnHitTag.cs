using UnityEngine;

/// <summary>
/// If Object with Tag is Collided with, destroys the 'gameObject' this script is attached to
/// and creates the specified prefab in its place.
/// </summary>
public class ReplaceOnHitTag : MonoBehaviour
{
    public GameObject prefab;
    /// <summary>
    /// Tag checked on the other collider's object; this field hides the inherited Component.tag.
    /// </summary>
    public string tag;

    //Executes when collision happens
    void OnCollisionEnter(Collision collision)
    {
        //If when collision the tag is matched
        if(collision.gameObject.CompareTag(tag))
        {
            Instantiate(prefab, transform.position, transform.rotation);
            // The replacement takes this object's position and rotation; Destroy takes effect at
            // frame end.
            Destroy(gameObject);
        }
    }
}
