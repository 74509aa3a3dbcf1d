/*
 * Holds an array of transforms set in the inspector; it has no behaviour.
 */
using UnityEngine;

public class PassengerPoint : MonoBehaviour
{
	public Transform [ ] randomPoints;
}
