/*
 * Walks a pedestrian to a NavMesh destination, then plays a scripted sequence of boarding a
 * vehicle, riding and getting out. If a vehicle hits it hard enough, it becomes a ragdoll instead.
 * Update steers ThirdPersonCharacter from the agent while the static GameControl.canOpenDoor
 * allows it. OnTriggerStay captures the car's door, handle and seat once the passenger reaches the
 * passenger handle. From then on, GetinCar moves passengerCarStatus forward as each animation clip
 * ends, sliding the door and moving the body between handle and seat. OnStartMission and
 * OnKillPassenger tell listeners about boarding, leaving and death.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Characters.ThirdPerson;
/// <summary>
/// GetinCar steps through these values with ++, so their order is the order of the sequence.
/// </summary>
public enum PlayerCarStatus{Idle,OpenDoor,inCar,RollDoor,Sit,OutCar,CloseDoor}
[RequireComponent (typeof(ThirdPersonCharacter))]
public class Passenger : MonoBehaviour
{

	ThirdPersonCharacter	m_Character;
	NavMeshAgent			m_Agent;
	Animator				m_Animator;

	public Transform playerRoot;
	public AudioClip [ ] deathSoundClips;

	CarComponents		carComponents;

	/// <summary>
	/// insideCar makes Update call GetinCar every frame. getOut is set from outside and lets the
	/// Sit stage move on.
	/// </summary>
	[HideInInspector]
	public bool insideCar,getOut;
	VehicleControl		m_VehicleControl;
	Transform			m_HandleTrigger;
	public Transform	m_Door;
	public Transform	m_SitPoint;
	/// <summary>
	/// The local positions the sliding door moves between. The back position is one unit behind the
	/// door along the door's own forward axis.
	/// </summary>
	public Vector3 m_DoorSlideBackPos,m_DoorSlideForwardPos;
	/// <summary>
	/// Kept so Update can restore the destination after the agent has been disabled.
	/// </summary>
	Vector3				m_AgentDestination;

	[HideInInspector]
	public PlayerCarStatus passengerCarStatus;

	public static event Action<bool> OnStartMission;
	public static event Action		OnKillPassenger;
	void Awake ( )
	{
		m_Character = GetComponent<ThirdPersonCharacter> ( );
		m_Agent = GetComponent<NavMeshAgent> ( );
		m_Animator = GetComponent<Animator> ( );

		// The limbs start kinematic with their colliders off, so the animated body is not pushed
		// around.
		EnableRagdoll (false);
	}

	public void SetDestination ( Vector3 destination )
	{
		m_Agent.enabled = true;
		m_Agent.destination = destination;
		m_AgentDestination = destination;
	}
	// Update is called once per frame
	void Update ( )
	{

		if ( insideCar )
		{
			GetinCar ( );
		}
		// While idle, walking pauses whenever GameControl.canOpenDoor is false, and a boarding
		// passenger sets it false.
		if ( passengerCarStatus == PlayerCarStatus.Idle )
		{
			if ( GameControl.canOpenDoor )
			{
				m_Agent.enabled = true;
				m_Agent.destination = m_AgentDestination;
			}
			else
			{
				m_Agent.enabled = false;
				m_Character.Move (Vector3.zero, false, false);
			}
		}
		if ( !m_Agent.enabled )
			return;
		if ( m_Agent.enabled && m_Agent.pathPending )
			return;

		if ( m_Agent.remainingDistance > m_Agent.stoppingDistance )
		{
			// The Third person character needs a move vector passed to it every frame, so we work out the values for it to use based on the desired direction. 
			m_Character.Move (m_Agent.desiredVelocity / 2, false, false);
		}
		else
			m_Character.Move (Vector3.zero, false, false);
	}
	/// <summary>
	/// True enables the ragdoll: child rigidbodies become non-kinematic and their colliders are
	/// enabled.
	/// </summary>
	void EnableRagdoll ( bool active )
	{
		Component [ ] Body_RB = playerRoot.GetComponentsInChildren (typeof(Rigidbody));
		Component [ ] Body_Col = playerRoot.GetComponentsInChildren (typeof(Collider));

		foreach ( Rigidbody Sel_RB in Body_RB )
			Sel_RB.isKinematic = ! active;

		foreach ( Collider Sel_Col in Body_Col )
			Sel_Col.enabled = active;
	}
	void OnCollisionEnter ( Collision collision )
	{
		if ( collision.collider.CompareTag ("Vehicle") )
		{
			// Only a vehicle moving faster than 5 units per second kills the passenger; slower
			// contact is ignored.
			if ( collision.rigidbody.velocity.magnitude > 5 )
			{
				// Removing this script stops Update and boarding. Unity destroys it at the end of
				// the frame, so the lines below still run.
				Destroy (GetComponent<Passenger> ( ));
				GetComponent<Rigidbody> ( ).isKinematic = true;
				transform.GetComponent<Collider> ( ).isTrigger = true;
				transform.GetComponent<Animator> ( ).enabled = false;
				Destroy (m_Agent);
				GetComponent<ThirdPersonCharacter> ( ).enabled = false;
				EnableRagdoll (true);
				// The integer Random.Range excludes its upper bound, so the index always falls
				// inside the array.
				GetComponent<AudioSource> ( ).clip = deathSoundClips [ UnityEngine.Random.Range (0, deathSoundClips.Length) ];
				GetComponent<AudioSource> ( ).Play ( );
				// The body is removed 10 seconds later.
				Destroy (gameObject, 10f);
				if ( OnKillPassenger != null )
				{
					OnKillPassenger ( );
				}
			}
		}
	}
	void OnTriggerStay ( Collider other )
	{
		// A car is captured only once, because m_SitPoint stays set afterwards, and only while
		// GameControl.manager.CanPlay is false.
		if ( other.CompareTag ("PassengerHandle") )
			if ( m_SitPoint == null )
				if ( ! GameControl.manager.CanPlay ) if ( other.transform.root.GetComponent<CarComponents> ( ) )
					{
						carComponents = other.transform.root.GetComponent<CarComponents> ( );
						m_VehicleControl = other.transform.root.GetComponent<VehicleControl> ( );
						
						m_Door = carComponents.passengerDoor;
						m_HandleTrigger = carComponents.passengerHandleTrigger;
						m_SitPoint = carComponents.passengerSitPoint;
						insideCar = true;
						m_Agent.enabled = false;
						// Example: a door at local (0,0,2) with identity rotation gives a back
						// position of (0,0,1).
						m_DoorSlideBackPos = m_Door.localPosition - m_Door.localRotation * Vector3.forward;
						m_DoorSlideForwardPos = m_Door.localPosition;
						// Pauses the walking of idle passengers until the inCar stage sets this
						// back to true.
						GameControl.canOpenDoor = false;
					}

	}
	/// <summary>
	/// Update calls this every frame while insideCar is true. Each stage waits for the current
	/// clip's normalized time to reach 1, then sets the next CarStatus animator value and restarts
	/// the clip at 0.
	/// </summary>
	public void GetinCar ( )
	{
		switch (passengerCarStatus)
		{
			case PlayerCarStatus.Idle :
				{
					transform.parent = carComponents.passengerSitPoint.transform;
					// Moves to the door handle at 3 units per second and turns at 250 degrees per
					// second. It is parented to the seat so it rides with the car.
					transform.position = Vector3.MoveTowards (transform.position, m_HandleTrigger.position, Time.deltaTime * 3 );
					transform.rotation = Quaternion.RotateTowards (transform.rotation, m_HandleTrigger.rotation, Time.deltaTime * 250);
					if ( Vector3.Distance (transform.position, m_HandleTrigger.position) < 0.3f )
					{
						// Within 0.3 units of the handle, physics and the character controller are
						// switched off and the drive animation starts.
						ComponentsStatus (false);
						m_Agent.enabled = false;
						m_Animator.ForceStateNormalizedTime (0);
						m_Animator.SetFloat ("CarStatus", 1);
						m_Animator.SetBool ("DriveCar", true);
						m_Animator.Play ("Drive Car", 0);
						passengerCarStatus++;
					}
					break;
				}
			case PlayerCarStatus.OpenDoor :
				{
					// After 60 percent of the clip, the door slides back at 4 units per second and
					// stops within 0.1 of its target.
					if ( m_Animator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1 )
					{
						m_Animator.SetFloat ("CarStatus", 2);
						m_Animator.ForceStateNormalizedTime (0);
						passengerCarStatus++;
					}
					else if ( m_Animator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.6f )
					{
						if ( Vector3.Distance (m_Door.localPosition, m_DoorSlideBackPos) > 0.1f )
							m_Door.localPosition = Vector3.MoveTowards (m_Door.localPosition, m_DoorSlideBackPos, Time.deltaTime * 4);
					}
					break;
				}
			case PlayerCarStatus.inCar :
				{
					// Set again on every frame of this stage.
					carComponents.driving = false;
					if ( m_Animator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1 )
					{
						m_Animator.SetFloat ("CarStatus", 3);
						m_Animator.ForceStateNormalizedTime (0);
						// With the second increment below, the state goes from inCar straight to
						// Sit, so this path never reaches the RollDoor case.
						passengerCarStatus++;
						if ( OnStartMission != null )
						{
							OnStartMission (true);
						}
						GameControl.canOpenDoor = true;
						passengerCarStatus++;
					}
					else if ( m_Animator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.3f )
					{
						transform.position = Vector3.MoveTowards (transform.position, m_SitPoint.position, Time.deltaTime * 3);
						transform.rotation = Quaternion.RotateTowards (transform.rotation, m_SitPoint.rotation, Time.deltaTime * 250);
					}
					else
					{
						// Before 30 percent of the clip the body only straightens its local
						// rotation; after that, it moves onto the seat.
						transform.localRotation = Quaternion.RotateTowards (transform.localRotation, Quaternion.Euler (0, 0, 0), Time.deltaTime * 500);

					}

					break;
				}
			case PlayerCarStatus.RollDoor :
				{
					if ( m_Animator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1 )
					{
						m_Animator.SetFloat ("CarStatus", 4);
						m_Animator.ForceStateNormalizedTime (0);
						if ( OnStartMission != null )
						{
							OnStartMission (true);
						}
						// Snaps onto the parent, the seat point, once the clip ends.
						transform.localPosition = Vector3.zero;
						passengerCarStatus++;
					}
					else if ( m_Animator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.5f )
					{
						if ( Vector3.Distance (m_Door.localPosition, m_DoorSlideForwardPos) > 0.1f )
							m_Door.localPosition = Vector3.MoveTowards (m_Door.localPosition, m_DoorSlideForwardPos, Time.deltaTime * 4);

					}
					break;
				}

			case PlayerCarStatus.Sit :
				{
					// Stays here until getOut is set and the clip has ended.
					if ( m_Animator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1 && getOut )
					{
						m_Animator.SetFloat ("CarStatus", 5);
						m_Animator.ForceStateNormalizedTime (0);
						// Recomputed from where the door stands now.
						m_DoorSlideBackPos = m_Door.localPosition - m_Door.localRotation * Vector3.forward;
						passengerCarStatus++;
					}
					break;
				}
			case PlayerCarStatus.OutCar :
				{
					// After 10 percent of the clip the door slides back, and after 30 percent the
					// body heads to the handle. At the clip's end, CarStatus 6 starts the closing
					// stage.
					if ( m_Animator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1 )
					{
						m_Animator.SetFloat ("CarStatus", 6);
						m_Animator.ForceStateNormalizedTime (0);
						m_DoorSlideBackPos = m_Door.localPosition + m_Door.localRotation * Vector3.forward;
						passengerCarStatus++;
					}
					else if ( m_Animator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.3f )
					{
						transform.position = Vector3.MoveTowards (transform.position, m_HandleTrigger.position, Time.deltaTime * 3);
						transform.rotation = Quaternion.RotateTowards (transform.rotation, m_HandleTrigger.rotation, Time.deltaTime * 250);
					}
					else if ( m_Animator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.1f )
					{
						if ( Vector3.Distance (m_Door.localPosition, m_DoorSlideBackPos) > 0.1f )
						{
							m_Door.localPosition = Vector3.MoveTowards (m_Door.localPosition, m_DoorSlideBackPos, Time.deltaTime * 4);
						}
					}
					break;
				}
			case PlayerCarStatus.CloseDoor :
				{
					// Between 20 and 50 percent of the clip the door closes. After 50 percent the
					// passenger leaves the car: it is unparented, its physics are restored, pitch
					// and roll are cleared, OnStartMission(false) is raised and the object is
					// destroyed 10 seconds later.
					if ( m_Animator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.5f )
					{
						transform.parent = null;
						ComponentsStatus (true);
						transform.eulerAngles = new Vector3 (0, transform.eulerAngles.y, 0);
						insideCar = false;
						getOut = false;
						if ( OnStartMission != null )
						{
							OnStartMission (false);
						}
						passengerCarStatus = PlayerCarStatus.Idle;
						Destroy (gameObject,10);
						
					}
					else if ( m_Animator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.2f )
					{
						if ( Vector3.Distance (m_Door.localPosition, m_DoorSlideForwardPos) > 0.1f )
						{
							m_Door.localPosition = Vector3.MoveTowards (m_Door.localPosition, m_DoorSlideForwardPos, Time.deltaTime * 4);
						}
						m_Animator.SetBool ("DriveCar", false);

					}
					break;
				}
		}
	}
	/// <summary>
	/// Switches the character controller and the root body's physics and collider together. False
	/// freezes them while the animation places the body; true hands the body back to physics.
	/// </summary>
	void ComponentsStatus ( bool active )
	{
		m_Character.enabled = active;
		GetComponent<Rigidbody> ( ).isKinematic = ! active;
		GetComponent<Collider> ( ).enabled = active;
	}

}
