// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.AI, UnityEngine.SocialPlatforms):
// the members the game's scripts call, plus Host, the engine's own loop, which the start drives.
// Its state is static, as Unity's is; Host.Unload clears it for the next scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class RequireComponent : Attribute { public RequireComponent ( Type type ) { } }

	public class Object
	{
		public string name;
		internal bool destroyed;
		static bool Dead ( Object o ) => o is null || o.destroyed;
		public static implicit operator bool ( Object o ) => !Dead (o);
		public static bool operator == ( Object a, Object b ) => ReferenceEquals (a, b) || Dead (a) && Dead (b);
		public static bool operator != ( Object a, Object b ) => !( a == b );
		/// <summary>
		/// A zero delay destroys at once here, unlike Unity, which waits until the end of the
		/// current frame.
		/// </summary>
		public static void Destroy ( Object o, float t = 0 )
		{
			if ( t > 0 ) Host.timers.Add ((o, Time.time + t));
			else if ( o ) o.Kill ( );
		}
		internal virtual void Kill ( ) => destroyed = true;
		public static T FindObjectOfType<T> ( ) where T : Component => Host.Live ( ).OfType<T> ( ).FirstOrDefault ( );
		// One scene is ever loaded here, so there is no load to survive.
		public static void DontDestroyOnLoad ( Object o ) { }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public readonly Transform transform;
		public readonly List<Component> components = new List<Component> ( );
		public GameObject ( string name )
		{
			this.name = name;
			transform = Add (new Transform ( ));
			Host.objects.Add (this);
		}
		public bool activeInHierarchy => activeSelf && ( !transform.parent || transform.parent.gameObject.activeInHierarchy );
		public void SetActive ( bool value )
		{
			activeSelf = value;
			Refresh ( );
		}
		void Refresh ( )
		{
			foreach ( var c in components.ToArray ( ) ) c.Sync ( );
			foreach ( var t in transform.children.ToArray ( ) ) t.gameObject.Refresh ( );
		}
		public T AddComponent<T> ( ) where T : Component, new() => Add (new T ( ));
		T Add<T> ( T c ) where T : Component
		{
			c.gameObject = this;
			components.Add (c);
			c.Sync ( );
			return c;
		}
		public T GetComponent<T> ( ) where T : Component => components.OfType<T> ( ).FirstOrDefault ( );
		internal void Send ( string message, object arg )
		{
			foreach ( var b in components.OfType<MonoBehaviour> ( ).ToArray ( ) ) b.Send (message, arg);
		}
		internal override void Kill ( )
		{
			foreach ( var t in transform.children.ToArray ( ) ) t.gameObject.Kill ( );
			foreach ( var c in components.ToArray ( ) ) c.Kill ( );
			destroyed = true;
			Host.objects.Remove (this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> ( ) where T : Component => gameObject.GetComponent<T> ( );
		public bool CompareTag ( string tag ) => gameObject.tag == tag;
		/// <summary>
		/// Components on inactive children are included here, unlike Unity's
		/// GetComponentsInChildren, which skips them unless asked to include inactive ones.
		/// </summary>
		public Component [ ] GetComponentsInChildren ( Type type ) => gameObject.components.Where (type.IsInstanceOfType)
			.Concat (transform.children.SelectMany (t => t.GetComponentsInChildren (type))).ToArray ( );
		internal virtual void Sync ( ) { }
		/// <summary>
		/// Destroying sends only OnDisable here; Unity also sends OnDestroy, which this stub never
		/// sends.
		/// </summary>
		internal override void Kill ( )
		{
			destroyed = true;
			gameObject.components.Remove (this);
			Sync ( );
		}
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set { m_Enabled = value; Sync ( ); } }
	}

	public class MonoBehaviour : Behaviour
	{
		bool awoken;
		internal bool on, started;
		// Awake at first activation, then OnEnable and OnDisable as the component and its object turn on and off.
		internal override void Sync ( )
		{
			if ( !awoken && !destroyed && gameObject.activeInHierarchy )
			{
				awoken = true;
				Send ("Awake");
			}
			bool want = enabled && !destroyed && gameObject.activeInHierarchy;
			if ( want != on )
			{
				on = want;
				Send (want ? "OnEnable" : "OnDisable");
			}
		}
		internal void Send ( string message, object arg = null )
		{
			MethodInfo m = GetType ( ).GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke (this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ( ).Length == 0 ? null : new [ ] { arg }, null);
		}
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform> ( );
		// Like Unity's, the parent setter keeps the world position and rotation.
		public Transform parent
		{
			get => m_Parent;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				m_Parent?.children.Remove (this);
				m_Parent = value;
				value?.children.Add (this);
				position = p;
				rotation = r;
			}
		}
		public Transform root => parent ? parent.root : this;
		public Vector3 position
		{
			get => parent ? parent.position + parent.rotation * localPosition : localPosition;
			set => localPosition = parent ? Quaternion.Inverse (parent.rotation) * ( value - parent.position ) : value;
		}
		public Quaternion rotation
		{
			get => parent ? parent.rotation * localRotation : localRotation;
			set => localRotation = parent ? Quaternion.Inverse (parent.rotation) * value : value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler (value.x, value.y, value.z); }
		public Vector3 forward => rotation * Vector3.forward;
		public void Rotate ( Vector3 eulers ) => localRotation = localRotation * Quaternion.Euler (eulers.x, eulers.y, eulers.z);
		public IEnumerator GetEnumerator ( ) => children.GetEnumerator ( );
		internal override void Kill ( )
		{
			parent = null;
			base.Kill ( );
		}
	}

	/// <summary>
	/// Only velocity moves a body here, in Host.Frame, with no gravity or collision response;
	/// Unity's Rigidbody falls under gravity by default.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
	}

	// A sphere of the given radius around its object's position.
	public class Collider : Behaviour
	{
		public bool isTrigger;
		public float radius = 0.5f;
	}

	public class Collision
	{
		public readonly Collider collider;
		public readonly Rigidbody rigidbody;
		public Collision ( Collider other )
		{
			collider = other;
			for ( Transform t = other.transform ; t && !rigidbody ; t = t.parent ) rigidbody = t.GetComponent<Rigidbody> ( );
		}
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
	}

	// No clips: the current state's normalizedTime counts up one a second from Play or ForceStateNormalizedTime,
	// and the parameters drive nothing.
	public class Animator : Behaviour
	{
		float m_Start;
		public void Play ( string state, int layer ) => m_Start = Time.time;
		public void ForceStateNormalizedTime ( float time ) => m_Start = Time.time - time;
		public void SetFloat ( string name, float value ) { }
		public void SetBool ( string name, bool value ) { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo ( int layer ) => new AnimatorStateInfo { normalizedTime = Time.time - m_Start };
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play ( ) => Debug.Log ("Sound: " + gameObject.name + ( clip ? " " + clip.name : "" ));
	}

	public static class Time
	{
		/// <summary>
		/// deltaTime is fixed at 0.02, fifty frames a second, unlike Unity's, which varies from
		/// frame to frame.
		/// </summary>
		public static float deltaTime = 0.02f, time;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Prefs live only in memory here; Unity's are saved to disk.
		/// </summary>
		static readonly Dictionary<string, float> values = new Dictionary<string, float> ( );
		public static float GetFloat ( string key ) => values.GetValueOrDefault (key);
		public static int GetInt ( string key ) => (int)GetFloat (key);
		public static void SetFloat ( string key, float value ) => values [ key ] = value;
		public static void SetInt ( string key, int value ) => values [ key ] = value;
		internal static void DeleteAll ( ) => values.Clear ( );
	}

	public static class Debug
	{
		public static void Log ( object message ) => Console.WriteLine (message);
	}

	public static class Application
	{
		public static void OpenURL ( string url ) => Debug.Log ("Open URL " + url);
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random ( );
		public static int Range ( int min, int max ) => generator.Next (min, max);
	}

	// Play Games' local sign-in: scores and achievements are kept in memory and logged.
	public static class Social
	{
		public static LocalUser localUser = new LocalUser ( );
		public static readonly Dictionary<string, double> scores = new Dictionary<string, double> ( ), achievements = new Dictionary<string, double> ( );
		public static void ReportScore ( long score, string board, Action<bool> callback ) => Report (scores, board, score, callback);
		public static void ReportProgress ( string id, double progress, Action<bool> callback ) => Report (achievements, id, progress, callback);
		static void Report ( Dictionary<string, double> kept, string id, double value, Action<bool> callback )
		{
			if ( localUser.authenticated )
			{
				kept [ id ] = value;
				Debug.Log ("Reported " + id + " " + value);
			}
			callback (localUser.authenticated);
		}
		public static void ShowLeaderboardUI ( ) => Debug.Log ("Leaderboard: " + string.Join (", ", scores));
		public static void ShowAchievementsUI ( ) => Debug.Log ("Achievements: " + string.Join (", ", achievements));
	}

	// The host's loop: the start calls Frame for each frame and Unload between scenes.
	public static class Host
	{
		public static readonly List<GameObject> objects = new List<GameObject> ( );
		internal static readonly List<(Object obj, float at)> timers = new List<(Object, float)> ( );
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ( );
		// The components of the objects that are active in the hierarchy.
		internal static IEnumerable<Component> Live ( ) => objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components);

		public static void Frame ( )
		{
			Time.time += Time.deltaTime;
			var live = Live ( ).ToList ( );
			foreach ( var b in live.OfType<MonoBehaviour> ( ) )
				if ( b.on && !b.started )
				{
					b.started = true;
					b.Send ("Start");
				}
			foreach ( var b in live.OfType<MonoBehaviour> ( ) )
				if ( b.on ) b.Send ("Update");
			// Physics runs after Update here; Unity runs it, with its collision messages, before
			// Update.
			foreach ( var r in live.OfType<Rigidbody> ( ) )
				if ( r && !r.isKinematic ) r.transform.position += r.velocity * Time.deltaTime;
			var colliders = live.OfType<Collider> ( ).Where (c => c && c.enabled).ToList ( );
			var now = new HashSet<(Collider, Collider)> ( );
			for ( int i = 0 ; i < colliders.Count ; i++ )
				for ( int j = i + 1 ; j < colliders.Count ; j++ )
				{
					Collider a = colliders [ i ], b = colliders [ j ];
					if ( a.gameObject == b.gameObject || Vector3.Distance (a.transform.position, b.transform.position) >= a.radius + b.radius )
						continue;
					// Any two overlapping spheres on different objects report here, with or
					// without a Rigidbody, and triggers get only OnTriggerStay, from the first
					// frame of contact; Unity needs a Rigidbody on one side and also sends
					// OnTriggerEnter, OnTriggerExit and OnCollisionExit.
					if ( a.isTrigger || b.isTrigger )
					{
						a.gameObject.Send ("OnTriggerStay", b);
						b.gameObject.Send ("OnTriggerStay", a);
					}
					else if ( now.Add ((a, b)) && !touching.Contains ((a, b)) )
					{
						a.gameObject.Send ("OnCollisionEnter", new Collision (b));
						b.gameObject.Send ("OnCollisionEnter", new Collision (a));
					}
				}
			touching = now;
			foreach ( var t in timers.Where (t => t.at <= Time.time).ToList ( ) )
			{
				timers.Remove (t);
				Object.Destroy (t.obj);
			}
		}

		public static void Unload ( )
		{
			foreach ( var g in objects.ToList ( ) ) Object.Destroy (g);
			timers.Clear ( );
			touching.Clear ( );
			PlayerPrefs.DeleteAll ( );
			Social.localUser = new LocalUser ( );
			Social.scores.Clear ( );
			Social.achievements.Clear ( );
			IronSource.rewardedVideoAvailable = true;
			Time.time = 0;
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser
	{
		public bool authenticated;
		public void Authenticate ( Action<bool> callback )
		{
			authenticated = true;
			callback (true);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}
}

namespace UnityEngine.AI
{
	// No mesh: the path is the straight line to the destination.
	public class NavMeshAgent : Behaviour
	{
		/// <summary>
		/// This agent never moves its object; Unity's NavMeshAgent moves it along the path each
		/// frame by default.
		/// </summary>
		public Vector3 destination;
		public float speed = 3.5f, stoppingDistance;
		public bool pathPending => false;
		public float remainingDistance => Vector3.Distance (transform.position, destination);
		public Vector3 desiredVelocity => ( destination - transform.position ).normalized * speed;
	}
}
