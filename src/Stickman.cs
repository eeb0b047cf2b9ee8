using UnityEngine;

/// <summary>
/// The driver in the car prefab.
/// </summary>
public class Stickman : MonoBehaviour {
}
