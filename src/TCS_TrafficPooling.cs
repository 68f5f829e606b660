using UnityEngine;

/// <summary>
/// Highway traffic: a car the player leaves behind is put back on the road ahead of the player.
/// </summary>
public class TCS_TrafficPooling : MonoBehaviour {

	#region singleton
	private static TCS_TrafficPooling _Instance;
	public static TCS_TrafficPooling Instance {

		get {

			if (_Instance == null)
				_Instance = FindObjectOfType(typeof(TCS_TrafficPooling)) as TCS_TrafficPooling;

			return _Instance;

		}

	}

	#endregion

	internal Transform playerVehicle;
	public Transform[] trafficCars;
	public float distance = 60f;		// between two traffic cars

	void Update () {

		if (!playerVehicle)
			return;

		foreach (Transform car in trafficCars)
			if (car.position.z < playerVehicle.position.z - distance)
				car.position = new Vector3 (car.position.x, car.position.y, playerVehicle.position.z + distance * trafficCars.Length);

	}

}
