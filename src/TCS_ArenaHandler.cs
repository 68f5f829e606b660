/*
 * Runs an arena round. It spawns AI cars at shuffled positions with their control turned off, then
 * releases them right away when TCS_MenuHandlerMainMenu.arena3Level is set, or else after an intro
 * countdown or an earlier SkipIntro call. Each release path turns on all AI controllers, sends
 * EnableController to playerVehicle, gives it to the vehicle camera and swaps the intro camera for
 * the gameplay UI. Once diedAICars reaches the AI count, Update runs a timed win sequence.
 * playerVehicle must be assigned before Start, because spawning and every release path use it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TCS_ArenaHandler : MonoBehaviour
{
    static TCS_ArenaHandler _Instance;
    /// <summary>
    /// Finds the scene's handler on first access and caches it. It returns null if the scene has
    /// none.
    /// </summary>
    public static TCS_ArenaHandler Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<TCS_ArenaHandler>();
            }

            return _Instance;
        }
    }

    [HideInInspector]
    internal GameObject playerVehicle;
    public GameObject[] aiCars;
    public Transform[] aiSpawnPositions;

    public Camera introCamera;
    public TCS_VehicleCamera vehicleCamera;
    public GameObject gameplayCanvas;
    public GameObject platform;
    public GameObject skipUIButton;

    private void Awake()
    {
        // The vehicle camera is found in the scene rather than set in the inspector. It stays off
        // so the intro camera shows until control is released.
        vehicleCamera = FindObjectOfType<TCS_VehicleCamera>();
        vehicleCamera.gameObject.SetActive(false);
        introCamera.gameObject.SetActive(true);
    }


    void Start ()
    {
        SpawnAI();

        if (TCS_MenuHandlerMainMenu.arena3Level)
        {
            vehicleCamera.gameObject.SetActive(true);

            foreach (var v in allAiCars)
            {
                v.GetComponent<RCC_CarControllerV3>().canControl = true;
            }

            playerVehicle.SendMessage("EnableController");
            vehicleCamera.enabled = true;
            vehicleCamera.SetPlayerCar(playerVehicle);

            introCamera.gameObject.SetActive(false);
            gameplayCanvas.SetActive(true);
            skipUIButton.gameObject.SetActive(false);
        }

        else if (!TCS_MenuHandlerMainMenu.arena3Level)
        {
            StartCoroutine("CountDown");
        }
    }

    /// <summary>
    /// Holds every spawned AI instance so that each release path can turn its controller on.
    /// </summary>
    List<GameObject> allAiCars = new List<GameObject>();

    public void SpawnAI()
    {
        // Shuffling first puts each AI prefab on a random spawn point. aiSpawnPositions needs at
        // least as many entries as aiCars.
        ReShuffle(aiSpawnPositions);

        for (int i = 0; i < aiCars.Length; i++)
        {
            GameObject ai = Instantiate(aiCars[i], aiSpawnPositions[i].transform.position, aiSpawnPositions[i].transform.rotation) as GameObject;
            ai.GetComponent<RCC_CarControllerV3>().canControl = false;
            allAiCars.Add(ai.gameObject);
        }

        // Points the AI waypoints container at the player, so playerVehicle must already be set.
        FindObjectOfType<RCC_AIWaypointsContainer>().target = playerVehicle.transform;
    }

    void ReShuffle(Transform[] trans)
    {
        // Shuffles the array in place, Fisher–Yates style. With three positions, i = 0 swaps with
        // an index from 0 to 2, i = 1 swaps with 1 or 2, and the last entry swaps with itself.
        for (var i = 0; i < trans.Length; i++)
        {
            var temp = trans[i];
            var randomIndex = Random.Range(i, trans.Length);
            trans[i] = trans[randomIndex];
            trans[randomIndex] = temp;
        }
    }

    internal int diedAICars;
    public bool gameOver;
    public int countDownTimer = 5;

    void Update()
    {
        // gameOver is set in the same frame so the win coroutine starts only once.
        if (!gameOver && diedAICars == aiCars.Length)
        {
            StartCoroutine("GameWin");
            gameOver = true;
        }
    }

    IEnumerator CountDown()
    {
        // Waits for the end of the frame before hiding the gameplay canvas. It then waits
        // countDownTimer seconds, 5 by default, before releasing the cars.
        yield return new WaitForEndOfFrame();

        gameplayCanvas.SetActive(false);

        yield return new WaitForSeconds(countDownTimer);

        introCamera.gameObject.SetActive(false);
        vehicleCamera.gameObject.SetActive(true);

        foreach (var v in allAiCars)
        {
            v.GetComponent<RCC_CarControllerV3>().canControl = true;
        }

        playerVehicle.SendMessage("EnableController");
        vehicleCamera.gameObject.SetActive(true);
        vehicleCamera.SetPlayerCar(playerVehicle);
        introCamera.gameObject.SetActive(false);
        gameplayCanvas.SetActive(true);
        skipUIButton.gameObject.SetActive(false);
    }

    IEnumerator GameWin()
    {
        // The player is kept kinematic during the 3.5 second win animation of the platform and
        // intro camera, then released.
        playerVehicle.GetComponent<Rigidbody>().isKinematic = true;

        platform.GetComponent<Animator>().SetBool("PlatformEngaged", true);

        vehicleCamera.gameObject.SetActive(false);
        introCamera.gameObject.SetActive(true);
        introCamera.GetComponent<Animator>().SetBool("Win", true);

        yield return new WaitForSeconds(3.5f);

        playerVehicle.GetComponent<Rigidbody>().isKinematic = false;

        introCamera.gameObject.SetActive(false);
        vehicleCamera.gameObject.SetActive(true);

        // Turning off the component stops Update from checking the win condition again.
        this.enabled = false;
    }

    public void SkipIntro()
    {
        introCamera.gameObject.SetActive(false);
        vehicleCamera.gameObject.SetActive(true);

        foreach (var v in allAiCars)
        {
            v.GetComponent<RCC_CarControllerV3>().canControl = true;
        }

        playerVehicle.SendMessage("EnableController");
        vehicleCamera.enabled = true;
        vehicleCamera.SetPlayerCar(playerVehicle);
        introCamera.gameObject.SetActive(false);
        gameplayCanvas.SetActive(true);
        skipUIButton.gameObject.SetActive(false);
    }

    public GameObject cam1;
    public GameObject cam2;
    private int activeCam;

    /// <summary>
    /// activeCam starts at 0, so the first call shows cam2 and hides cam1. Later calls alternate
    /// between the two.
    /// </summary>
    public void changeCam()
    {
        if (activeCam == 0)
        {
            cam2.SetActive(true);
            cam1.SetActive(false);
            activeCam = 1;
        }
        else if (activeCam == 1)
        {
            cam1.SetActive(true);
            cam2.SetActive(false);
            activeCam = 0;
        }
    }
}
