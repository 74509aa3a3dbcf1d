using UnityEngine;

/// <summary>
/// The car's driving controls; a boarding passenger only looks it up.
/// </summary>
public class VehicleControl : MonoBehaviour
{
}
