using UnityEngine;

/// <summary>
/// The list of player vehicles, loaded from Resources on first access. The showroom and the spawn
/// use the same index into vehicles.
/// </summary>
public class TCS_PlayerVehicles : ScriptableObject {

	private static TCS_PlayerVehicles _Instance;
	public static TCS_PlayerVehicles Instance {

		get {

			if (_Instance == null)
				_Instance = Resources.Load ("TCS_PlayerVehicles") as TCS_PlayerVehicles;

			return _Instance;

		}

	}

	[System.Serializable]
	public class PlayerVehicle {

		public TCS_PlayerHandler vehicle;		// the vehicle's prefab
		public float price;
		public bool unlocked;
		public bool selectableForArena = true;
		public bool selectableForHighway = true;

	}

	public PlayerVehicle[] vehicles;

}
