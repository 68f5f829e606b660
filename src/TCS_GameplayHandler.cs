using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;


public class TCS_GameplayHandler : MonoBehaviour {

	#region singleton
	private static TCS_GameplayHandler _Instance;
	/// <summary>
	/// Lazily finds the scene instance on first access and caches it; null if none is in the scene.
	/// </summary>
	public static TCS_GameplayHandler Instance {

		get {

			if (_Instance == null)
				_Instance = FindObjectOfType(typeof(TCS_GameplayHandler)) as TCS_GameplayHandler;

			return _Instance;

		}

	}

	#endregion

	internal TCS_PlayerHandler playerHandler;		// spawned player reference'si.
	public enum GameType{ freeRoamMode, highwayMode, arenaMode }	// game mode tipleri.
	public GameType _gameType;
	public enum DayType{ day, night }				// gunduz gece
	public DayType _dayType;

	public delegate void onPlayerSpawned(TCS_PlayerHandler player);		// player spawn edildiginde calisan delegate.
	public static event onPlayerSpawned OnPlayerSpawned;

	public delegate void onPlayerDied();	// player oldugunde calisan delegate.
	public static event onPlayerDied OnPlayerDied;

	public Transform spawnPoint;		// player spawn pozisyonu... oncelikle PlayerPrefs.GetInt ("SelectedVehicleIndex") uzerinden player'in hangi aracı sectigi getiriliyor.
	internal GameObject[] playerCars;

	internal TCS_VehicleCamera vehicleCamera;

	public GameObject rewardedPanel;

	internal bool gameStarted;

	private GameOverState gameOverState;

	private float cooldownTimeForVideoAd = 60f;

	private void Awake () {

		// Set in Awake so physics runs at the configured scale before Start spawns the player.
		Time.timeScale = TCS_Properties.Instance.timeScale;  //En onemlisi zaman olcegi. Fizik motoru ona gore baslar.
		vehicleCamera = GameObject.FindObjectOfType (typeof(TCS_VehicleCamera)) as TCS_VehicleCamera;

		Light[] lights = GameObject.FindObjectsOfType (typeof(Light)) as Light[];

		// A missing key reads as 1, so flares are stripped only when the setting is explicitly 0.
		if (PlayerPrefs.GetInt ("LensFlares", 1) == 0) {	// flas varsa kaldir.

			foreach (Light l in lights)
				l.flare = null;


			Camera[] cameras = GameObject.FindObjectsOfType (typeof(Camera)) as Camera[];

			foreach (Camera cam in cameras)
				if (cam.GetComponent<FlareLayer> ())
					cam.GetComponent<FlareLayer> ().enabled = false;

		}

	}

	private void Start () {

		i = 0;

		SpawnPlayer (PlayerPrefs.GetInt ("SelectedVehicleIndex"));
	}



	int i = 0;

	void Update () {

		cooldownTimeForVideoAd += Time.deltaTime;	// video reklam icin bekleme suresi.
		
	}



	/// <summary>
	/// carIndex comes from SelectedVehicleIndex, which reads 0 when unset; it must be a valid index
	/// into the vehicle list.
	/// </summary>
	void SpawnPlayer (int carIndex) {

		GameObject player = Instantiate (TCS_PlayerVehicles.Instance.vehicles [carIndex].vehicle.gameObject, spawnPoint.position, spawnPoint.rotation) as GameObject;	//player'i olustur.
		player.SendMessage ("EnableController", SendMessageOptions.DontRequireReceiver);	// controller'i enable et yani player'in kontrolunu sagla.

		if (_dayType == DayType.night)	// gece ise arac Enable lights'i calistir.
			player.SendMessage ("EnableLights", SendMessageOptions.DontRequireReceiver);

		// Listeners get the handler here, before this class stores it in playerHandler.
		OnPlayerSpawned (player.GetComponent<TCS_PlayerHandler> ());	// delegate calistir. Player spawnlandigi zaman atiyor.
		playerHandler = player.GetComponent<TCS_PlayerHandler> ();	// spawn edilen player player handlerime atiliyor.

		switch (_gameType) {

		case GameType.freeRoamMode:
			vehicleCamera.SetPlayerCar (player.gameObject);	// camera'nin karsisina playeri cakiyoruz.
			int i = PlayerPrefs.GetInt ("FreeRoamPlays");	// kac kez bu modda oynadigi kaydediliyor.
			i++;
			PlayerPrefs.SetInt ("FreeRoamPlays", i);
			gameStarted = true;
			break;
		case GameType.highwayMode:
			TCS_RoadPooling.Instance.reference = player.transform;	// Highway pooling ve arenaya player transformumu atiyorum.
			TCS_TrafficPooling.Instance.playerVehicle = player.transform;
			TCS_CoinsPooling.Instance.playerVehicle = player.transform;
			// Gives the car an initial push so it is already moving when the highway run begins.
			player.GetComponent<Rigidbody> ().AddRelativeForce (player.transform.forward * 100f, ForceMode.Impulse);
			player.GetComponent<RCC_CarControllerV3> ().highspeedsteerAngle = 15f;

			vehicleCamera.SetPlayerCar (player.gameObject);	// camera'ye playerimi atiyorum.
			vehicleCamera.distance = 6.5f;
			vehicleCamera.height = 7.5f;
			vehicleCamera.reverseCam = false;

			int g = PlayerPrefs.GetInt ("TotalHighwayPlays");
			g++;
			PlayerPrefs.SetInt ("TotalHighwayPlays", g);

			gameStarted = true;
			break;
		case GameType.arenaMode:
			TCS_ArenaHandler arena = GameObject.FindObjectOfType (typeof(TCS_ArenaHandler)) as TCS_ArenaHandler;	// arena handler'a player atiliyor.
			arena.playerVehicle = player.gameObject;

			int h = PlayerPrefs.GetInt ("TotalArenaPlays");
			h++;
			PlayerPrefs.SetInt ("TotalArenaPlays", h);
			gameStarted = true;
			break;

		}

		// Every spawn counts once here as well as in its mode counter, so a restart adds to both.
		int k = PlayerPrefs.GetInt ("TotalPlays");	// bu mod ve diger modlara da kulanma kayitlari var
		k++;
		PlayerPrefs.SetInt ("TotalPlays", k);

	}

	public enum GameOverState{ OutOfBattery, GameOver, Win }		// yonetimin hangi durumda oldugu
	public void GameOver (GameOverState state) {

		gameStarted = false;
		// Started by name so ContinueToGame can stop it with the matching string.
		StartCoroutine ("DelayedGameOver", state);

	}

	private IEnumerator DelayedGameOver (GameOverState state) {

		// On highway scenes the rewarded panel stays up for 6 scaled seconds. A continue in that
		// window stops this coroutine, so no game-over panel or ad appears.
		if (Application.loadedLevelName == "Town_Highway" | Application.loadedLevelName == "Town_Highway_Night") {
			rewardedPanel.SetActive (true);
			yield return new WaitForSeconds (6f);
			OnPlayerDied ();
		} else if (Application.loadedLevelName == "Arena" | Application.loadedLevelName == "Arena 1" | Application.loadedLevelName == "Arena 2" | Application.loadedLevelName == "Arena 3"){
			OnPlayerDied ();
		}

	
		switch (state) {			// panelde ne yazilacak onu ogrendigimiz kisim.

		case GameOverState.OutOfBattery:
			TCS_GameOverPanel.Instance.Show ("Out Of Battery", playerHandler.totalCoins);
			playerHandler.gameObject.SendMessage ("DisableEngine", SendMessageOptions.DontRequireReceiver);
			// admob
			AdsManager.Instance.ShowLevelPauseCompleteQuitAds (AdsTypeAndDefaultSetting.levelFailed);
			//admob çağırma
			break;
		case GameOverState.GameOver:
			TCS_GameOverPanel.Instance.Show ("Game Over", playerHandler.totalCoins);
			// admob
			AdsManager.Instance.ShowLevelPauseCompleteQuitAds (AdsTypeAndDefaultSetting.levelFailed);
			//admob çağırma
			break;
		case GameOverState.Win:
			TCS_GameOverPanel.Instance.Show ("You Win", playerHandler.totalCoins);
			AdsManager.Instance.ShowLevelPauseCompleteQuitAds (AdsTypeAndDefaultSetting.levelcomplete);
			break;
		}

		// Pausing comes last so the panel and ad are shown first. With timeScale 0, physics and
		// WaitForSeconds loops stop.
		Time.timeScale = 0f;
		AudioListener.pause = true;

	}

	public void ContinueToGame () {

		StopCoroutine ("DelayedGameOver");
		FindObjectOfType<TCS_PlayerHandler> ().totalEnergy = 100f;
		FindObjectOfType<TCS_PlayerHandler> ().SendMessage ("EnableController", SendMessageOptions.DontRequireReceiver);
		playerHandler.gameObject.SendMessage ("EnableEngine", SendMessageOptions.DontRequireReceiver);
		// Update adds elapsed time to this, so it counts seconds since the last continue. It
		// starts at 60.
		cooldownTimeForVideoAd = 0f;
		gameStarted = true;

	}



}
