using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TCS_MenuHandlerGameplay : MonoBehaviour {

	#region singleton
	private static TCS_MenuHandlerGameplay _Instance;
	public static TCS_MenuHandlerGameplay Instance {

		get {

			if (_Instance == null)
				_Instance = FindObjectOfType(typeof(TCS_MenuHandlerGameplay)) as TCS_MenuHandlerGameplay;

			return _Instance;

		}

	}

	#endregion

	internal TCS_PlayerHandler playerHandler;
	private RCC_CarControllerV3 playerCar;

	// paneller
	public Slider totalEnergyBar;		
	public Text totalPointsLabel;		// Cebimdeki Para
	public Slider nosBar;
	public Text enemiesLeftLabel;
	public Animator overSpeedBarAnimator;
	public Text overSpeedBarText;

	public GameObject gameplayCanvas;
	public GameObject gameoverCanvas;
	// options panelleri
	public GameObject optionsMenu;
	public Image soundSprite;
	public Sprite soundsONSprite;
	public Sprite soundsOFFSprite;
	public bool optionsMenuOn;
	public bool soundsOn;

	public GameObject tiltInfo;		// helicopter tilt animasyonu


	// baslatinca yapilacak islemler
	private void Start () {

		// PlayerVolume is inverted: missing or 0 means sound on, and 1 means muted.
		if (!PlayerPrefs.HasKey ("PlayerVolume")) {			//ses kontroolü 

			AudioListener.volume = 1f;
			soundSprite.sprite = soundsONSprite;
			soundsOn = true;

		} else {

			if (PlayerPrefs.GetInt ("PlayerVolume") == 0) {

				AudioListener.volume = 1f;
				soundSprite.sprite = soundsONSprite;
				soundsOn = true;

			} else {

				AudioListener.volume = 0f;
				soundSprite.sprite = soundsOFFSprite;
				soundsOn = false;

			}

		}

		// Game over and the options menu pause audio, so it is unpaused whenever this scene
		// starts.
		AudioListener.pause = false;

		StartCoroutine ("LateDisplay");

		//admob maolalri
		AdsManager.Instance.HideAdmobLargeBannerAtBottomLeft ();
		AdsManager.Instance.HideAdmobLargeBannerAtBottomRight ();
		AdsManager.Instance.ShowAdmobSmallBannerTopLeft ();
		//admob maolalri


	}

	private void OnEnable () {

		// OnEnable runs before any Start at scene load, so the spawn event raised from the
		// gameplay Start is caught.
		TCS_GameplayHandler.OnPlayerSpawned += new TCS_GameplayHandler.onPlayerSpawned (GameplayHandler_OnPlayerSpawned);	// playerin spawn&die durumlarina abone olur.
		TCS_GameplayHandler.OnPlayerDied += new TCS_GameplayHandler.onPlayerDied (GameplayHandler_OnPlayerDied);

		StopAllCoroutines ();
		// Stopping first keeps repeated enables from stacking several HUD loops.
		StartCoroutine ("LateDisplay");

	}

	void GameplayHandler_OnPlayerSpawned (TCS_PlayerHandler player) {	// player spawnlandigi zaman playeri alip variable'lara atiyorum.

		playerHandler = player;

		if (player.GetComponent<RCC_CarControllerV3> ())
			playerCar = player.GetComponent<RCC_CarControllerV3> ();

		// Chopper players get the tilt hint, and platform02 is hidden if it exists.
		if (player.GetComponent<ChopperController> ()) {

			if (tiltInfo)
				tiltInfo.SetActive (true);


			if (GameObject.Find ("platform02")) {
				
				GameObject.Find ("platform02").SetActive (false);

			}

		}
	}

	void GameplayHandler_OnPlayerDied () {		// player oldugu zaman paneller degisiyor.

		gameplayCanvas.SetActive (false);
		gameoverCanvas.SetActive (true);

	}

	IEnumerator LateDisplay () {	// UI labellari update etmek icin coroutine.

		while (true) {
			
			// About 25 refreshes per second of scaled time; the HUD freezes while timeScale is 0.
			yield return new WaitForSeconds (.04f);

			if (playerHandler) {

				// Energy and NoS run 0 to 100 and the sliders 0 to 1, so 75 energy shows as 0.75.
				totalEnergyBar.value = playerHandler.totalEnergy / 100;		// Player'in anlik enerjisini ayarlayip guncelliyoruz.

				if (playerCar)
					nosBar.value = playerCar.NoS / 100;		// player eger araba ise nos bar guncelleniyor 
				else
					nosBar.value = 0f;		// yoksa 0 tabii ki... Helicopter olabilir.

				totalPointsLabel.text = playerHandler.totalCoins.ToString ();	// toplanan coin'ler ekrana basiliyor.

				// Shows destroyed AI cars over the total, e.g. "3/8", only when an arena handler
				// exists.
				if (TCS_ArenaHandler.Instance)
					enemiesLeftLabel.text = TCS_ArenaHandler.Instance.diedAICars.ToString () + "/" + TCS_ArenaHandler.Instance.aiCars.Length.ToString ();	// eger arenadaysak kac kisi kaldi onu ekrana basiliyor.

				if (playerHandler.speed >= TCS_Properties.Instance.minimumSpeedForOverSpeed) {	// playerin hizi overspeed bardan buyuk ise bar gosteriliyor (animation.)

					overSpeedBarAnimator.SetBool ("BarEnabled", true);
					overSpeedBarText.text = playerHandler.overSpeedCoins.ToString ();	// overspeed bar altindaki yazi.

				} else {

					overSpeedBarAnimator.SetBool ("BarEnabled", false);

				}

			}

		}

	}

	public void EnableMenu (GameObject activeMenu) {	// menulerimizden hangisi enable edilecek onu seciyoruz.

		// Passing null only closes the options menu.
		if (activeMenu == null) {

			optionsMenu.SetActive (false);
			return;

		} else {
			
			optionsMenu.SetActive (false);
			activeMenu.SetActive (true);

		}

	}

	public void OptionsMenu () {	// options panelinin enable/disable edilmesi.

		if (!optionsMenuOn) {		// panel aktif degilse if icine giriyor ve panel off.

			EnableMenu (optionsMenu);
			Time.timeScale = 0f;
			optionsMenuOn = true;
			AudioListener.pause = true;

			AdsManager.Instance.ShowLevelPauseCompleteQuitAds (AdsTypeAndDefaultSetting.Pause);

		} else {					// panel aktifse if icine giriyor ve panel on.

			EnableMenu (null);
			// Resumes at the configured scale, not at 1.
			Time.timeScale = TCS_Properties.Instance.timeScale;
			optionsMenu.SetActive (false);
			optionsMenuOn = false;
			AudioListener.pause = false;

		}

	}

	public void EnableSound () {	// sesi on/ off etme.

		// Flips PlayerVolume between 0 and 1. A missing key reads 0, so the first press mutes.
		if (PlayerPrefs.GetInt ("PlayerVolume") == 0) {

			PlayerPrefs.SetInt ("PlayerVolume", 1);
			AudioListener.volume = 0f;
			soundSprite.sprite = soundsOFFSprite;
			soundsOn = false;

		} else {

			PlayerPrefs.SetInt ("PlayerVolume", 0);
			AudioListener.volume = 1f;
			soundSprite.sprite = soundsONSprite;
			soundsOn = true;

		}

	}
		
	public void ResetCar () {	// player arac uygulamadan reset atildi.

		FindObjectOfType<TCS_PlayerHandler> ().transform.position = TCS_GameplayHandler.Instance.spawnPoint.transform.position;
		FindObjectOfType<TCS_PlayerHandler> ().transform.rotation = TCS_GameplayHandler.Instance.spawnPoint.transform.rotation;
		// Zeroing both velocities stops the car from keeping its momentum after the teleport.
		FindObjectOfType<TCS_PlayerHandler> ().GetComponent<Rigidbody> ().velocity = Vector3.zero;
		FindObjectOfType<TCS_PlayerHandler> ().GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;

	}

	public void RestartScene () {	// player aracla restart atildi.

		// Reloading runs Start again, so the spawn counts as another play.
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);

	}

	public void MainMenu () {	// player uygulamadan ana menuye geri donuyor.

		// The options menu and game over pause audio; the loading scene and main menu don't clear it.
		AudioListener.pause = false;
		// LoadScene finishes at the end of the frame, so the banner call below still runs.
		SceneManager.LoadScene (0);

		AdsManager.Instance.HideAdmobSmallBannerAtTopLeft();	// Admob mekanigi

	}

	void OnDisable () {		// delegate kayitlarim disable edilirken.

		// The events are static and outlive this object, so leaving a subscription would keep
		// calling a destroyed handler after a reload.
		TCS_GameplayHandler.OnPlayerSpawned -= new TCS_GameplayHandler.onPlayerSpawned (GameplayHandler_OnPlayerSpawned);
		TCS_GameplayHandler.OnPlayerDied -= new TCS_GameplayHandler.onPlayerDied (GameplayHandler_OnPlayerDied);

	}

}
