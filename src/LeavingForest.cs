/*
 * Stops the listed particle systems when a player fly that has not lost control collides with this
 * object; the gizmo shows the collider bounds.
 */
using UnityEngine;

public class LeavingForest : MonoBehaviour {
	
	public ParticleSystem[] particlesToStop;
	
	void OnCollisionEnter (Collision col) {
		if (col.gameObject.CompareTag("Player") && !col.transform.GetComponent<FlyController>().lostControl) {
			foreach(ParticleSystem particle in particlesToStop)
			{
				particle.Stop();
			}
		}
	}

    private void OnDrawGizmos()
    {
        if (collider != null)
        {
            Gizmos.color = new Color(0.5f, 0.5f, 1f, 0.5f);
            Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);
        }
    }
}
