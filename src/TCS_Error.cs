/*
 * ShowError makes the main menu's error panel active and puts the message in its text label; other
 * scripts reach the single instance through Instance, found lazily.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's error panel.
/// </summary>
public class TCS_Error : MonoBehaviour {

	#region singleton
	private static TCS_Error _Instance;
	public static TCS_Error Instance {

		get {

			if (_Instance == null)
				_Instance = FindObjectOfType(typeof(TCS_Error)) as TCS_Error;

			return _Instance;

		}

	}

	#endregion

	public enum ErrorType{ NotEnoughCoins }

	public GameObject errorPanel;
	public Text errorText;

	public void ShowError (string message, ErrorType type) {

		errorPanel.SetActive (true);
		errorText.text = message;

	}

}
