/*
 * Runs the main menu scene: it toggles menu panels, saves the player's vehicle, mode and scene
 * choices in PlayerPrefs, and loads the chosen scene after a timed ad sequence. Start restores
 * saved settings and makes one inactive copy of each player vehicle at spawnTransform, and the
 * showroom then only switches which copy is active, using vehicleIndex. SelectMode sets _gameType,
 * which SpawnCar reads to decide whether an owned vehicle may be selected. Coins are kept only in
 * PlayerPrefs under "PlayerCoins", read fresh through playerCoins and copied to coinsText every
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TCS_MenuHandlerMainMenu : MonoBehaviour 
{
   /// <summary>
   /// Set only by SelectMode. Until then it holds the enum default, freeRoamMode, for which
   /// SpawnCar applies no mode restriction.
   /// </summary>
   private GameType _gameType;

   /// <summary>
   /// Member order matches the indices SelectMode maps: 0, 1 and 2.
   /// </summary>
   public enum GameType
   {
        freeRoamMode,
        highwayMode,
        arenaMode,
   }
    [Header ("UI Texts")]
    public Text coinsText;
    public Text priceText;

    [Header ("UI Menus")]
    public GameObject backgroundMenu;
    public GameObject entranceMenu;
    public GameObject optionsMenu;
    public GameObject graphicsMenu;
    public GameObject exitMenu;
    public GameObject gameTypeMenu;
    public GameObject selectVehicleMenu;
    public GameObject showroom;
    public GameObject freeRideStagesMenu;
    public GameObject parkingStagesMenu;
    public GameObject areanStagesMenu;
    public GameObject getCoinsMenu;
    public GameObject loadingMenu;
    /// <summary>
    /// Static, so the value set in gameplayload is still readable after SceneManager.LoadScene
    /// replaces this scene.
    /// </summary>
    public static bool arena3Level;
    [Header("UI Buttons")]
    public GameObject selectButton;
    public GameObject cantSelectThisVehicle, buyThisVehicle;
    [Header("UI Bools")]
    public bool optionsMenuOn;
    public bool exitMenuOn, graphicsMenuOn, showroomMenuOn;
    public bool soundsOn;
    [Header ("UI Sprites")]
    public Image soundSprite;
    public Sprite soundsONSprite, soundsOFFSprite;
    public GameObject showroomCamera;
    public Transform spawnTransform;
    /// <summary>
    /// Indexes both TCS_PlayerVehicles.Instance.vehicles and spawnedPlayerVehicles, which line up
    /// because Start adds the clones in array order.
    /// </summary>
    internal int vehicleIndex;
    List<GameObject> spawnedPlayerVehicles = new List<GameObject>();

    #region Singleton
    /// <summary>
    /// Found lazily with FindObjectOfType on first access, then cached.
    /// </summary>
    private static TCS_MenuHandlerMainMenu _Instance = null;
    public static TCS_MenuHandlerMainMenu Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<TCS_MenuHandlerMainMenu>();
            }
            return _Instance;
        }
    }
    #endregion
    /// <summary>
    /// Reads PlayerPrefs on every access, giving 0 if the key is missing. Every write goes straight
    /// to PlayerPrefs, so there is no cached copy to keep in step.
    /// </summary>
    public int playerCoins
    {
        get
        {
            return PlayerPrefs.GetInt("PlayerCoins");
        }
    }
    void Start () 
    {
		// WaitForSeconds runs on scaled time, so this value also stretches or shrinks the delays
		// in gameplayload.
		Time.timeScale = TCS_Properties.Instance.timeScale;
		Application.targetFrameRate = 50;
        showroomCamera.SetActive (false);
        // GetInt returns 0 when nothing is saved, so a first run starts on the first vehicle.
        vehicleIndex = PlayerPrefs.GetInt("SelectedVehicleIndex");
        if (!PlayerPrefs.HasKey ("PlayerCoins")) 
        {
            PlayerPrefs.SetInt ("PlayerCoins", 0);
        }
        // PlayerVolume 0 means sound on and 1 means off. On a first run only the key and soundsOn
        // are set; listener volume and sprite keep their scene values.
        if (!PlayerPrefs.HasKey ("PlayerVolume")) 
        {
            PlayerPrefs.SetInt ("PlayerVolume", 0);
            soundsOn = true;
        }
        else if(PlayerPrefs.GetInt ("PlayerVolume") == 0)
        {
            AudioListener.volume = 1;
            soundSprite.sprite = soundsONSprite;
            soundsOn = true;
        }
        else
        {
            AudioListener.volume = 0;
            soundSprite.sprite = soundsOFFSprite;
            soundsOn = false;
        }
        // DontRequireReceiver lets prefabs without a DisableController method take the message
        // without an error. Each clone is then hidden so SpawnCar can show one at a time.
        for (int i = 0; i < TCS_PlayerVehicles.Instance.vehicles.Length; i++)
        {
			GameObject playerClone = (GameObject)Instantiate (TCS_PlayerVehicles.Instance.vehicles [i].vehicle.gameObject, spawnTransform.position, spawnTransform.rotation);
			playerClone.SendMessage ("DisableController", SendMessageOptions.DontRequireReceiver);
            playerClone.SetActive(false);
            spawnedPlayerVehicles.Add(playerClone);
        }
        AdsManager.Instance.HideAdmobLargeBannerAtBottomLeft();
        AdsManager.Instance.HideAdmobLargeBannerAtBottomRight();
        AdsManager.Instance.ShowAdmobSmallBannerTopLeft();
    }
    void Update () 
    {
        DisplayingUI ();    
    }
    /// <summary>
    /// Hides the eleven listed panels and then shows the one passed in, so passing one of them
    /// still works. backgroundMenu and showroom are left as they are.
    /// </summary>
    public void EnableMenu(GameObject activeMenu)
    {
        entranceMenu.SetActive (false);
        optionsMenu.SetActive (false);
        graphicsMenu.SetActive (false);
        gameTypeMenu.SetActive (false);
        selectVehicleMenu.SetActive (false);
        freeRideStagesMenu.SetActive (false);
        parkingStagesMenu.SetActive (false);
        areanStagesMenu.SetActive (false);
        getCoinsMenu.SetActive (false);
        loadingMenu.SetActive (false);
        exitMenu.SetActive (false);
        activeMenu.SetActive (true);
    }
    /// <summary>
    /// Opening also closes the graphics panel and clears its flag; GraphicsMenu does the reverse,
    /// so these toggles never show both.
    /// </summary>
    public void OptionsMenu()
    {
        if (!optionsMenuOn) 
        {
            optionsMenu.SetActive (true);
            optionsMenuOn = true;
            graphicsMenu.SetActive (false);
            graphicsMenuOn = false;
        }
        else
        {
            optionsMenu.SetActive (false);
            optionsMenuOn = false;
        }
    }
    /// <summary>
    /// Only opening shows the quit ad and closes the graphics panel; closing just hides the exit
    /// panel.
    /// </summary>
    public void exitMenuFuncation()
    {
        if (!exitMenuOn)
        {
            exitMenu.SetActive(true);
            exitMenuOn = true;
            graphicsMenu.SetActive(false);
            graphicsMenuOn = false;
            AdsManager.Instance.ShowLevelPauseCompleteQuitAds(AdsTypeAndDefaultSetting.Quit);
        }
        else
        {
            exitMenu.SetActive(false);
            exitMenuOn = false;
        }
    }

    public void GraphicsMenu()
    {
        if (!graphicsMenuOn) 
        {
            graphicsMenu.SetActive (true);
            graphicsMenuOn = true;
            optionsMenu.SetActive (false);
            optionsMenuOn = false;
        }
        else 
        {
            graphicsMenu.SetActive (false);
            graphicsMenuOn = false;
        }
    }
    /// <summary>
    /// Flips the stored value and applies a matching volume, sprite and flag. Example: stored 0
    /// becomes 1, the listener volume goes to 0 and the off sprite is shown.
    /// </summary>
    public void EnableSound()
    {
        if(PlayerPrefs.GetInt("PlayerVolume") == 0)
        {
            PlayerPrefs.SetInt("PlayerVolume",1);
            AudioListener.volume = 0;
            soundSprite.sprite = soundsOFFSprite;
            soundsOn = false;
        }
        else
        {
            PlayerPrefs.SetInt("PlayerVolume",0);
            AudioListener.volume = 1;
            soundSprite.sprite = soundsONSprite;
            soundsOn = true;
        }
    }
    public void EnableBackground()
    {
        backgroundMenu.SetActive (true);
    }
    public void DisableBackground()
    {
        backgroundMenu.SetActive (false);
    }
    /// <summary>
    /// Opening turns on the showroom camera and calls SpawnCar, so the shown vehicle and buttons
    /// match the current vehicleIndex.
    /// </summary>
    public void ShowroomMenu()
    {
        if (!showroomMenuOn) 
        {
            showroom.SetActive (true);
            showroomMenuOn = true;
            showroomCamera.SetActive (true);
            SpawnCar ();
        }
        else
        {
            showroom.SetActive (false);
            showroomMenuOn = false;
            showroomCamera.SetActive (false);
        }
    }
    /// <summary>
    /// Saves the browsed index, which Start restores on the next load of this menu.
    /// </summary>
    public void SelectCar()
    {
        PlayerPrefs.SetInt("SelectedVehicleIndex",vehicleIndex);
    }
    public void SelectScene(string selectedLevelIndex)
    {
        PlayerPrefs.SetString("SceneIndex", selectedLevelIndex);
    }
    /// <summary>
    /// Any index is saved, but values other than 0 to 2 leave _gameType unchanged.
    /// </summary>
    public void SelectMode(int selectedModeIndex)
    {
        PlayerPrefs.SetInt("ModeIndex",selectedModeIndex);
        switch (selectedModeIndex)
        {
            case 0: _gameType = GameType.freeRoamMode; break;
            case 1: _gameType = GameType.highwayMode; break;
            case 2: _gameType = GameType.arenaMode; break;
        }
    }
    public void StartScene()
    {
        string levelToStart= PlayerPrefs.GetString ("SceneIndex");
        StartCoroutine(gameplayload(levelToStart));
    }
    /// <summary>
    /// Sets arena3Level by exact name match, swaps banners, waits 2 seconds, shows an interstitial,
    /// then waits 5 more before loading. That is 7 seconds of scaled time in total.
    /// </summary>
    IEnumerator gameplayload(string selectedLevelName)
    {
		if (selectedLevelName == "Arena 3")
		{
			arena3Level = true;
		} 
		else if (selectedLevelName != "Arena 3")
		{
			arena3Level = false;
		}
        AdsManager.Instance.HideAdmobSmallBannerAtTopLeft();
        AdsManager.Instance.ShowAdmobLargeBannerAtBottomLeft();
        AdsManager.Instance.ShowAdmobLargeBannerAtBottomRight();
        yield return new WaitForSeconds(2); 
        AdsManager.Instance.ShowFacebookInterstitial();
        yield return new WaitForSeconds(5);
		SceneManager.LoadScene (selectedLevelName);
    }
    /// <summary>
    /// Assigns only when the string differs, so the Text is not rewritten on frames where the coins
    /// did not change.
    /// </summary>
    public void DisplayingUI()
    {
        if (coinsText.text != playerCoins.ToString())
        {
            coinsText.text = playerCoins.ToString();
        }
    }
    /// <summary>
    /// These indices select entries in the project's quality level list.
    /// </summary>
    public void LowGraphics()
    {
        QualitySettings.SetQualityLevel (0);
    }
    public void MedGraphics()
    {
        QualitySettings.SetQualityLevel (1);
    }
    public void HighGraphics()
    {
        QualitySettings.SetQualityLevel (2);
    }
    /// <summary>
    /// Adds coins only on success. Example: 200 coins becomes 1700.
    /// </summary>
    public void EarnVirtualItem(bool successful)
    {
        if (successful)
        {
            PlayerPrefs.SetInt("PlayerCoins",playerCoins+1500);
        }
    }
    /// <summary>
    /// Shows only the selected clone and resets the buttons to the selectable default before the
    /// checks below. A vehicle counts as owned if its "OwnedCarIndex" key exists or its unlocked
    /// flag is set.
    /// </summary>
    public void SpawnCar()
    {
        for (int i = 0; i < spawnedPlayerVehicles.Count; i++)
        {
            spawnedPlayerVehicles[i].SetActive(false);
        }
        spawnedPlayerVehicles[vehicleIndex].SetActive(true);
        buyThisVehicle.SetActive(false);
        selectButton.SetActive(true);
        cantSelectThisVehicle.SetActive(false);
        if (PlayerPrefs.HasKey("OwnedCarIndex" + vehicleIndex.ToString()) || TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].unlocked)
        {
            // The arena and highway checks are independent; in free roam an owned vehicle is
            // always selectable.
            if (_gameType == GameType.arenaMode && TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].selectableForArena == false)
            {
                cantSelectThisVehicle.SetActive(true);
                selectButton.SetActive(false);
            }
            if (_gameType == GameType.highwayMode && TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].selectableForHighway == false)
            {
                cantSelectThisVehicle.SetActive(true);
                selectButton.SetActive(false);
            }
            buyThisVehicle.SetActive(false);
        }
        else
        {
            // For a vehicle that is not owned, only the buy button and the price stay visible.
            buyThisVehicle.SetActive(true);
            selectButton.SetActive(false);
            cantSelectThisVehicle.SetActive(false);
            priceText.text = TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].price.ToString();
        }
    }
    /// <summary>
    /// Wraps forward. Example: with 5 vehicles, index 4 goes to 0.
    /// </summary>
    public void positiveCarIndex()
    {
        if (vehicleIndex < spawnedPlayerVehicles.Count-1)
        {
            vehicleIndex++;
        }
        else
        {
            vehicleIndex = 0;   
        }
        SpawnCar();
    }
    /// <summary>
    /// Wraps backward, so index 0 goes to the last vehicle.
    /// </summary>
    public void negativeCarIndex()
    {
        if (vehicleIndex > 0)
        {
            vehicleIndex--;
        }
        else
        {
            vehicleIndex = spawnedPlayerVehicles.Count - 1;   
        }
        SpawnCar();
    }
    public void BuyVehicle()
    {
        // On success it marks the vehicle owned, deducts the price and calls SpawnCar so the buy
        // button becomes select. Example: 3000 coins and price 2000 leaves 1000.
        if (playerCoins >= TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].price)
        {
            PlayerPrefs.SetInt("OwnedCarIndex" + vehicleIndex.ToString(), 1);
            PlayerPrefs.SetInt("PlayerCoins", playerCoins - (int)TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].price);
            SpawnCar();
        }
        else
        {
            // The message shows the shortfall. Example: price 2500 and 1000 coins reports 1500.
            TCS_Error.Instance.ShowError("You have to earn " + (TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].price - playerCoins).ToString() + " tokens too. Or you can buy tokens from here!", TCS_Error.ErrorType.NotEnoughCoins);
        }
    }
    public void Exit()
    {
        Application.Quit();
    }
	public void rateus()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.carsgame");
	}
	public void moregames()
	{
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Example+Studio");
	}
    /// <summary>
    /// Back handling is passed to the ads manager.
    /// </summary>
    public void back()
    {
        AdsManager.Instance.BackPress1();
    }
}
