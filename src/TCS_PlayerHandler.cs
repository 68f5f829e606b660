using UnityEngine;

/// <summary>
/// On every player vehicle: its speed, energy and coins.
/// </summary>
public class TCS_PlayerHandler : MonoBehaviour {

	private Rigidbody rigid;
	private RCC_CarControllerV3 carController;

	internal float speed;				// km/h
	internal float totalEnergy = 100f;
	internal int totalCoins;
	internal int overSpeedCoins;
	private float overSpeedTime;

	private void Awake () {

		rigid = GetComponent<Rigidbody> ();
		carController = GetComponent<RCC_CarControllerV3> ();

	}

	void Update () {

		speed = rigid.velocity.magnitude * 3.6f;

		// Overspeeding earns 10 coins a second, added to totalCoins when the car slows down again.
		if (speed >= TCS_Properties.Instance.minimumSpeedForOverSpeed) {

			overSpeedTime += Time.deltaTime;
			overSpeedCoins = (int)(overSpeedTime * 10f);

		} else {

			totalCoins += overSpeedCoins;
			overSpeedCoins = 0;
			overSpeedTime = 0f;

		}

		if (!TCS_GameplayHandler.Instance || !TCS_GameplayHandler.Instance.gameStarted)
			return;

		// Drains by 1 a second of game time. GameOver clears gameStarted, so it is called once.
		totalEnergy -= Time.deltaTime;

		if (totalEnergy <= 0f) {

			totalEnergy = 0f;
			TCS_GameplayHandler.Instance.GameOver (TCS_GameplayHandler.GameOverState.OutOfBattery);

		}

	}

	void EnableController () {

		if (carController)
			carController.canControl = true;

	}

	void DisableController () {

		if (carController)
			carController.canControl = false;

	}

}
