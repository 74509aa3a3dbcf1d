using UnityEngine;

/// <summary>
/// The parts of a car that a boarding passenger uses.
/// </summary>
public class CarComponents : MonoBehaviour
{
	public Transform passengerDoor,passengerHandleTrigger,passengerSitPoint;
	public bool driving;
}
