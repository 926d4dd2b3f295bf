/*
 * Moves this object to the player's position every frame, taking the player from AssetManager when
 * no transform is assigned.
 */
using UnityEngine;

public class Fly_audiolistener : MonoBehaviour {

  [SerializeField]
  private Transform flyPlayer;

  private void Start () {
    if(flyPlayer == null)
      flyPlayer = AssetManager.Player.transform;
  }

  void Update () {
    transform.position = flyPlayer.position;
  }
}
