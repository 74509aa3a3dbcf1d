// The start: it plays Unity's part and no more. It loads the game's scene, built here in code as a scene file
// would hold it, then passes on each player's action read from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

public static class Scene
{
	/// <summary>
	/// Unloads what ran before, seeds PlayerPrefs from Key=value pairs as a saved game, builds the scene and
	/// runs its first frame.
	/// </summary>
	public static void Load ( params string [ ] prefs )
	{
		// Unload has to come first: it destroys every object of an earlier Load and clears
		// PlayerPrefs, timers, Social data and Time.time, so prefs seeded before it would be lost,
		// and each Load, as in every test, starts clean.
		Host.Unload ( );
		// Each pair splits at '=' and its value parses with the invariant culture, so "Fuel=4.5"
		// stores 4.5f; an argument without '=' throws at pair [ 1 ], and every value is kept as a
		// float, which GetInt truncates.
		foreach ( string [ ] pair in prefs.Select (p => p.Split ('=')) )
			PlayerPrefs.SetFloat (pair [ 0 ], Number (pair [ 1 ]));

		GameObject sounds = Make ("Sounds");
		AudioSource Sound ( string name ) => Make (name, sounds).AddComponent<AudioSource> ( );
		Make ("GameControl").AddComponent<GameControl> ( );
		Make ("GPGSManager").AddComponent<GPGSManager> ( );
		// Objects whose components need serialized fields start inactive: AddComponent on an
		// active object sends Awake and OnEnable at once, before Add could set the fields, so the
		// fields are set first and SetActive then wakes the component.
		GameObject hud = Make ("GameUI", null, false);
		Add<GameUI> (hud, "m_MoneyText", Make ("MoneyText", hud).AddComponent<Text> ( ), "m_FuelText", Make ("FuelText", hud).AddComponent<Text> ( ));
		hud.SetActive (true);

		// The fuel screen stays hidden until a button opens it.
		GameObject fuel = Make ("FuelScreen", null, false);
		// Child defaults to a child of the fuel screen, so what it makes stays out of the active
		// hierarchy until that screen is activated, whatever its own flag.
		GameObject Child ( string name, bool active = true, GameObject parent = null ) => Make (name, parent ?? fuel, active);
		Text Label ( string name, GameObject parent = null ) => Child (name, true, parent).AddComponent<Text> ( );
		GameObject success = Child ("PurchaseSuccess", false), popUp = Child ("FuelPopUp", false);
		foreach ( GameObject g in new [ ] { success, popUp } )
			Add<PopUpBase> (g, "m_EnableAudioSource", Sound (g.name + "OpenSound"), "m_DisableAudioSource", Sound (g.name + "CloseSound"));
		// The prices are 50 for a full tank and 25 for the other purchase; GodRays is a child of
		// the success panel, so it is active in the hierarchy only while that panel shows.
		Add<FuelScreen> (fuel, "m_WarningGameObj", Child ("Warning", false), "m_FullTankValue", 50f, "m_5GallonValue", 25f,
			"m_FullTankValueText", Label ("FullTankValueText"), "m_5GallonValueText", Label ("5GallonValueText"),
			"m_FullTankNotEnoughMoney", Child ("FullTankNotEnoughMoney", false), "m_FullTankValueBG", Child ("FullTankValueBG"),
			"m_5GallonNotEnoughMoney", Child ("5GallonNotEnoughMoney", false), "m_5GallonValueBG", Child ("5GallonValueBG"),
			"m_PurchaseSuccess", success, "m_PurchaseText", Label ("PurchaseText", success),
			"m_GodRays", Child ("GodRays", true, success).transform, "m_GodRaysSpeed", 1f,
			"m_1Gallon", Child ("1Gallon"), "m_RateUs", Child ("RateUs", false),
			"m_FuelPopUp", popUp, "m_FuelPopUpMessage", Label ("FuelPopUpMessage", popUp), "m_FullFuelAudioSource", Sound ("FullFuelSound"));

		GameObject controls = Make ("Controls"), tutorial = Make ("Tutorial", null, false);
		Make ("Step1", tutorial);
		Make ("Step2", tutorial, false);
		Make ("Step3", tutorial, false);
		Add<TutorialManager> (tutorial, "m_DisabledObjects", new [ ] { controls });
		tutorial.SetActive (true);

		// The car faces +z; its passenger handle is on its right.
		GameObject car = Make ("Car", null, false), handle = Make ("PassengerHandle", car);
		car.tag = "Vehicle";
		handle.tag = "PassengerHandle";
		handle.transform.localPosition = new Vector3 (1.5f, 0, 0);
		GameObject door = Make ("Door", car);
		door.transform.localPosition = new Vector3 (1, 0, 0);
		// A trigger sphere: when the passenger's default 0.5 sphere comes within 1.0 of the
		// handle, Host.Frame sends OnTriggerStay to both each frame instead of OnCollisionEnter.
		Add<Collider> (handle, "radius", 0.5f, "isTrigger", true);
		// Do sets this Rigidbody's velocity with "Car.velocity x,y,z", and Host.Frame then moves
		// the car by velocity times deltaTime each frame.
		Add<Rigidbody> (car);
		// A solid sphere: it meets the passenger's 0.5 sphere within 1.3, and OnCollisionEnter
		// goes to both objects on the first frame of contact only.
		Add<Collider> (car, "radius", 0.8f);
		Add<VehicleControl> (car);
		Add<CarComponents> (car, "passengerDoor", door.transform, "passengerHandleTrigger", handle.transform, "passengerSitPoint", Make ("SitPoint", car).transform);
		car.SetActive (true);

		// The passenger waits ahead of the car and walks to its handle.
		GameObject passenger = Make ("Passenger", null, false), ragdoll = Make ("Ragdoll", passenger);
		passenger.transform.position = new Vector3 (0, 0, 6);
		// The bodies are made after the passenger has moved, and parenting keeps world position,
		// so they stay at the world origin with local position (0, 0, -6).
		for ( int i = 1 ; i <= 2 ; i++ )
		{
			GameObject body = Make ("Body" + i, ragdoll);
			Add<Rigidbody> (body);
			Add<Collider> (body, "radius", 0.2f);
		}
		Add<ThirdPersonCharacter> (passenger);
		Add<NavMeshAgent> (passenger);
		Add<Animator> (passenger);
		Add<Rigidbody> (passenger);
		Add<Collider> (passenger);
		Add<AudioSource> (passenger);
		Add<Passenger> (passenger, "playerRoot", ragdoll.transform, "deathSoundClips", new [ ] { new AudioClip { name = "Scream" }, new AudioClip { name = "Thud" } });
		passenger.SetActive (true);
		passenger.GetComponent<Passenger> ( ).SetDestination (handle.transform.position);

		Host.Frame ( );
	}

	/// <summary>
	/// A new object starts at the world origin and the parent setter keeps that world position, so
	/// its local position is zero only when the parent sits at the origin unrotated.
	/// </summary>
	static GameObject Make ( string name, GameObject parent = null, bool active = true )
	{
		GameObject g = new GameObject (name);
		g.SetActive (active);
		g.transform.parent = parent?.transform;
		return g;
	}

	/// <summary>
	/// Adds a component and sets its serialized fields, given as name, value pairs, as Unity's loader does.
	/// </summary>
	static T Add<T> ( GameObject g, params object [ ] fields ) where T : Component, new()
	{
		T c = g.AddComponent<T> ( );
		// Names sit at even indexes with their values after them: an odd count throws at fields [
		// i + 1 ], a name not declared on T (private fields of base classes are not searched)
		// makes GetField return null and throw, and a value of the wrong type throws in SetValue.
		for ( int i = 0 ; i < fields.Length ; i += 2 )
			typeof(T).GetField ((string)fields [ i ], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue (c, fields [ i + 1 ]);
		return c;
	}

	public static GameObject Find ( string name ) => Host.objects.FirstOrDefault (g => g.name == name);

	static float Number ( string word ) => float.Parse (word, CultureInfo.InvariantCulture);

	/// <summary>
	/// One player's action: "wait SECONDS" runs frames; "Object.Member [value]" calls that public method of the
	/// named object or one of its components, as a button does, or sets that public field.
	/// </summary>
	public static void Do ( string line )
	{
		string [ ] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries), target = words [ 0 ].Split ('.');
		if ( words [ 0 ] == "wait" )
		{
			// Seconds become whole frames at deltaTime: "wait 1" at 0.02 runs 50 frames, while a
			// wait under half a frame, or a negative one, runs none.
			for ( int frames = (int)MathF.Round (Number (words [ 1 ]) / Time.deltaTime) ; frames > 0 ; frames-- )
				Host.Frame ( );
			return;
		}
		GameObject g = Find (target [ 0 ]) ?? throw new ArgumentException ("No object " + target [ 0 ]);
		// The object itself is searched before its components, which come in the order they were
		// added, Transform first: "FuelScreen.SetActive" reaches GameObject.SetActive,
		// "Car.Rotate" Transform.Rotate and "Car.velocity" the Rigidbody's field.
		foreach ( object o in g.components.Prepend<object> (g) )
		{
			MethodInfo m = o.GetType ( ).GetMethods ( ).FirstOrDefault (m => m.Name == target [ 1 ] && m.GetParameters ( ).Length == words.Length - 1);
			if ( m != null )
			{
				// DoNotWrapExceptions lets an exception from the called method reach Main as its
				// own type, not as a TargetInvocationException.
				m.Invoke (o, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ( ).Select (p => Value (words [ 1 ], p.ParameterType)).ToArray ( ), null);
				return;
			}
			FieldInfo f = o.GetType ( ).GetField (target [ 1 ]);
			if ( f != null && words.Length == 2 )
			{
				f.SetValue (o, Value (words [ 1 ], f.FieldType));
				return;
			}
		}
		throw new MissingMemberException (line);
	}

	static object Value ( string word, Type type )
	{
		if ( type != typeof(Vector3) )
			return Convert.ChangeType (word, type, CultureInfo.InvariantCulture);
		float [ ] v = word.Split (',').Select (Number).ToArray ( );
		return new Vector3 (v [ 0 ], v [ 1 ], v [ 2 ]);
	}

	static void Print ( )
	{
		Console.WriteLine (string.Join (" ", new [ ] { "Fuel", "Money", "Tutorial", "RashDrive" }.Select (k => k + "=" + PlayerPrefs.GetFloat (k))));
		var shown = Host.objects.Where (g => g.activeInHierarchy && !new [ ] { "Sounds", "Car", "Passenger" }.Contains (g.transform.root.gameObject.name)).ToList ( );
		Console.WriteLine ("Shown: " + string.Join (" ", shown.Select (g => g.name)));
		foreach ( Text t in shown.Select (g => g.GetComponent<Text> ( )).Where (t => t && t.text != null) )
			Console.WriteLine ("  " + t.gameObject.name + ": " + t.text);
		GameObject p = Find ("Passenger");
		// rider is null once the Passenger component is destroyed while its object remains, which
		// prints "run over"; with the object itself destroyed Find gives null and "gone" is
		// printed.
		Passenger rider = p ? p.GetComponent<Passenger> ( ) : null;
		Console.WriteLine ("Passenger: " + ( !p ? "gone" : ( rider ? rider.passengerCarStatus.ToString ( ) : "run over" ) + " at " + p.transform.position
			+ ( p.transform.root != p.transform ? " in " + p.transform.root.gameObject.name : "" ) ));
	}

	static void Main ( string [ ] args )
	{
		Load (args);
		Print ( );
		for ( string line ; ( line = Console.ReadLine ( ) ) != null ; Print ( ) )
		{
			Console.WriteLine ("> " + line);
			try
			{
				Do (line);
			}
			catch ( Exception e )
			{
				Console.WriteLine (e.GetType ( ).Name + ": " + e.Message);
			}
		}
	}
}
