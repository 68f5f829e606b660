using UnityEngine;

/// <summary>
/// Highway road pieces: a piece that falls a whole length behind the player is laid again after the last one.
/// </summary>
public class TCS_RoadPooling : MonoBehaviour {

	#region singleton
	private static TCS_RoadPooling _Instance;
	public static TCS_RoadPooling Instance {

		get {

			if (_Instance == null)
				_Instance = FindObjectOfType(typeof(TCS_RoadPooling)) as TCS_RoadPooling;

			return _Instance;

		}

	}

	#endregion

	internal Transform reference;		// the player
	public Transform[] roads;
	public float roadLength = 100f;

	void Update () {

		if (!reference)
			return;

		foreach (Transform road in roads)
			if (road.position.z < reference.position.z - roadLength)
				road.position += new Vector3 (0f, 0f, roadLength * roads.Length);

	}

}
