/*
 * Drives a physics leaf that drifts, reacts to the player fly and to wind, and retires once it
 * falls far below the player. While animate is set, Update pushes the rigidbody every frame.
 * Collisions with a fly that still has control shake the camera, make the leaf heavier during
 * contact and play sounds. Wind calls arrive by message from Wind triggers.
 */
using UnityEngine;

public class LeafScript : MonoBehaviour {
    public PlayerAudioSource audioHit;
    public PlayerAudioSource audioFly;
 
    /// <summary>
    /// Limits the hit and fly sounds to the first qualifying contact.
    /// </summary>
    bool audioHasPlayed = false;
 
    [SerializeField]
    float fallingResistance = 3f;
    [SerializeField]
    Vector3 forceMultiplier = new Vector3(1f, 1f, 1f);
    [SerializeField]
    Vector3 torqueMultiplier = new Vector3(50f, 3f, 50f);
    public bool animate = true;
	 
	void Update (){
		if (animate) {
            AnimateLeaf();
		}
	}

    private void OnDrawGizmos()
    {
        if (collider != null) {
            Gizmos.color = new Color(0.5f, 0.2f, 0.1f, 0.5f);
            Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);
        }
    }
    
	void AnimateLeaf() {
        // x sways with sin(time), y pushes upward by fallingResistance times a random 1 to 2 (3 to
        // 6 with the defaults), and z stays constant. Torque is random on each axis within the
        // torque multipliers.
        rigidbody.AddForce( new Vector3 (  Mathf.Sin( Time.time ) * forceMultiplier.x, 
                                           1f * fallingResistance * Random.Range(1f, 2f) * forceMultiplier.y, 
                                           forceMultiplier.z ) );		
		rigidbody.AddTorque(new Vector3(Random.Range(-torqueMultiplier.x, torqueMultiplier.x), Random.Range(-torqueMultiplier.y, torqueMultiplier.y), Random.Range(-torqueMultiplier.z, torqueMultiplier.z)));
	}

	void OnCollisionEnter (Collision col) {
        
		if (col.gameObject.CompareTag("Player") && !col.transform.GetComponent<FlyController>().lostControl) {

			Camera.main.GetComponent<CameraController> ().CameraShake (new Vector3 (0.2f, 0.2f, 0.0f), 0.2f, 0.0f);
			
			// Mass stays 2 while the leaf touches the player and goes back to 1 on exit.
			rigidbody.mass = 2;

            if (!audioHasPlayed)
            {
                audioHit.PlayAll();
                audioFly.PlayAll();
                audioHasPlayed = true;
            }
		}
	}

    void FixedUpdate()
    {
        if (transform.position.y < AssetManager.Player.transform.position.y - 20f)
        {
            // Deactivates the parent, not only this object, once the leaf is more than 20 units
            // below the player.
            transform.parent.gameObject.SetActive(false);
        }
    }

	void OnCollisionExit (Collision col) {
		if (col.gameObject.CompareTag("Player") && !col.transform.GetComponent<FlyController>().lostControl) {
			rigidbody.mass = 1;
			
			audioFly.PlayAll();
		}
	}
	
	public void Wind(Wind windObject)
	{
		rigidbody.AddForce(windObject.transform.forward * windObject.windForce);
	}
}
