// Stand-in for the car physics package: the fields the game's scripts set and read; no driving.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;
    public float highspeedsteerAngle = 35f;
    public float NoS = 100f;
}

public class RCC_AIWaypointsContainer : MonoBehaviour
{
    public Transform target;
}
