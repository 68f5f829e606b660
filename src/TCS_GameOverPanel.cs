using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game over panel: shows how the run ended and banks its coins.
/// </summary>
public class TCS_GameOverPanel : MonoBehaviour {

	#region singleton
	private static TCS_GameOverPanel _Instance;
	public static TCS_GameOverPanel Instance {

		get {

			if (_Instance == null)
				_Instance = FindObjectOfType(typeof(TCS_GameOverPanel)) as TCS_GameOverPanel;

			return _Instance;

		}

	}

	#endregion

	public GameObject gameOverPanel;
	public Text titleLabel;
	public Text coinsLabel;

	// The coins are added to the saved PlayerCoins that the showroom spends.
	public void Show (string title, int coins) {

		gameOverPanel.SetActive (true);
		titleLabel.text = title;
		coinsLabel.text = coins.ToString ();
		PlayerPrefs.SetInt ("PlayerCoins", PlayerPrefs.GetInt ("PlayerCoins") + coins);

	}

}
