using UnityEngine;

/// <summary>
/// Highway coins: each coin the player passes is moved ahead again; one passed within reach was driven
/// through and adds to the player's coins.
/// </summary>
public class TCS_CoinsPooling : MonoBehaviour {

	#region singleton
	private static TCS_CoinsPooling _Instance;
	public static TCS_CoinsPooling Instance {

		get {

			if (_Instance == null)
				_Instance = FindObjectOfType(typeof(TCS_CoinsPooling)) as TCS_CoinsPooling;

			return _Instance;

		}

	}

	#endregion

	internal Transform playerVehicle;
	public Transform[] coins;
	public float distance = 40f;		// between two coins
	public float reach = 2f;

	void Update () {

		if (!playerVehicle)
			return;

		foreach (Transform coin in coins) {

			if (coin.position.z >= playerVehicle.position.z)
				continue;

			if (System.Math.Abs (coin.position.x - playerVehicle.position.x) < reach)
				playerVehicle.GetComponent<TCS_PlayerHandler> ().totalCoins++;

			coin.position += new Vector3 (0f, 0f, distance * coins.Length);

		}

	}

}
