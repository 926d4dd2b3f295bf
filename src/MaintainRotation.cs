/*
 * Records the world rotation on each enable and reapplies it every frame, whatever the parent
 * does.
 */
using UnityEngine;

public class MaintainRotation : MonoBehaviour
{
    private Quaternion startRotation;


    private void OnEnable()
    {
        startRotation = transform.rotation;
    }


    private void Update()
    {
        transform.rotation = startRotation;
    }
}
