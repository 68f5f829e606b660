using UnityEngine;

/// <summary>
/// The game's settings asset, loaded from Resources on first access.
/// </summary>
public class TCS_Properties : ScriptableObject {

	private static TCS_Properties _Instance;
	public static TCS_Properties Instance {

		get {

			if (_Instance == null)
				_Instance = Resources.Load ("TCS_Properties") as TCS_Properties;

			return _Instance;

		}

	}

	public float timeScale = 1f;
	public float minimumSpeedForOverSpeed = 100f;		// km/h

}
