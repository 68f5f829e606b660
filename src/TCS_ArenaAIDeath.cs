using UnityEngine;

/// <summary>
/// On every arena AI car: counts the car out once when it falls off the platform.
/// </summary>
public class TCS_ArenaAIDeath : MonoBehaviour {

	public float deathHeight = -5f;
	private bool died;

	void Update () {

		if (!died && transform.position.y < deathHeight) {

			died = true;
			TCS_ArenaHandler.Instance.diedAICars++;

		}

	}

}
