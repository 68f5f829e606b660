// Stand-in for the helicopter controller: an empty behaviour; the scripts only ask whether a vehicle has one.
using UnityEngine;

public class ChopperController : MonoBehaviour
{
}
