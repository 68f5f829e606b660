/*
 * Each LateUpdate after SetPlayerCar, places the camera distance behind and height above the car
 * along its forward axis and copies its rotation.
 */
using UnityEngine;

/// <summary>
/// Follows the player's vehicle from behind and above.
/// </summary>
public class TCS_VehicleCamera : MonoBehaviour {

	private Transform playerCar;

	public float distance = 6f;
	public float height = 2f;
	public bool reverseCam = true;

	public void SetPlayerCar (GameObject player) {

		playerCar = player.transform;

	}

	void LateUpdate () {

		if (!playerCar)
			return;

		transform.position = playerCar.position - playerCar.forward * distance + new Vector3 (0f, height, 0f);
		transform.rotation = playerCar.rotation;

	}

}
