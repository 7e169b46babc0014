// Stand-in for the Unity engine, which can't be had here: a plain stand-in with only the members the
// scripts call, no rendering. Transforms translate only. Engine.Frame is the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static List<GameObject> objects = new List<GameObject>();
		internal static string scene;
		internal static AsyncOperation sceneOp;

		public static void Frame( float deltaTime )
		{
			Time.deltaTime = deltaTime;
			if ( null != scene )
			{
				foreach ( GameObject go in objects.ToArray() )
				{
					if ( null == go.transform.parent && !go.kept )
					{
						Object.Destroy( go );
					}
				}
				string name = scene;
				scene = null;
				scenes[name]();
				sceneOp.isDone = true;
				Console.WriteLine( "Loaded scene " + name );
			}

			// Awake for all before any Start, so fields a scene builder set are in place first.
			foreach ( string step in new string[] { "Awake", "Start", "Update", null } )
			{
				foreach ( GameObject go in objects.ToArray() )
				{
					foreach ( Component c in go.components.ToArray() )
					{
						if ( c is MonoBehaviour && go.activeInHierarchy )
						{
							( (MonoBehaviour)c ).Step( step );
						}
					}
				}
			}
		}
	}

	public class Object
	{
		public string name;

		public static void Destroy( Object obj )
		{
			// The cast means only GameObjects can be destroyed here: passing a component throws,
			// unlike Unity, which removes that component. Removal also happens at once, while
			// Unity waits until the end of the frame.
			GameObject go = (GameObject)obj;
			go.transform.parent = null;
			foreach ( Transform child in go.transform.children.ToArray() )
			{
				Destroy( child.gameObject );
			}
			go.SetActive( false );
			Engine.objects.Remove( go );
		}

		public static void DontDestroyOnLoad( Object target )
		{
			( (GameObject)target ).kept = true;
		}
	}

	public class GameObject : Object
	{
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool kept;

		public GameObject( string name )
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add( this );
		}

		public bool activeSelf { get; protected set; } = true;
		public bool activeInHierarchy { get { return activeSelf && ( null == transform.parent || transform.parent.gameObject.activeInHierarchy ); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive( bool value )
		{
			activeSelf = value;
		}

		public static GameObject Find( string name )
		{
			return Engine.objects.Find( go => go.name == name && go.activeInHierarchy );
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent( typeof( T ) );
		}

		public Component AddComponent( Type type )
		{
			foreach ( RequireComponent req in type.GetCustomAttributes( typeof( RequireComponent ), true ) )
			{
				if ( null == GetComponent( req.type ) )
				{
					AddComponent( req.type );
				}
			}
			Component c = (Component)Activator.CreateInstance( type );
			c.gameObject = this;
			components.Add( c );
			return c;
		}

		public Component GetComponent( Type type )
		{
			return components.Find( type.IsInstanceOfType );
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent( typeof( T ) );
		}

		public T[] GetComponentsInChildren<T>( bool includeInactive ) where T : Component
		{
			List<T> found = new List<T>();
			if ( includeInactive || activeInHierarchy )
			{
				found.AddRange( components.FindAll( c => c is T ).ConvertAll( c => (T)c ) );
				foreach ( Transform child in transform.children )
				{
					found.AddRange( child.gameObject.GetComponentsInChildren<T>( includeInactive ) );
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// A method name that no script has is silently ignored, unlike Unity, whose default
		/// SendMessage logs an error when there is no receiver.
		/// </summary>
		public void SendMessage( string methodName )
		{
			foreach ( Component c in components.ToArray() )
			{
				( c as MonoBehaviour )?.Call( methodName );
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		protected List<IEnumerator> routines = new List<IEnumerator>();
		protected bool awoken;
		protected bool started;

		// Runs to the first yield at once; Step resumes it each frame.
		public void StartCoroutine( IEnumerator routine )
		{
			if ( routine.MoveNext() )
			{
				routines.Add( routine );
			}
		}

		internal void Call( string method )
		{
			GetType().GetMethod( method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes )?.Invoke( this, null );
		}

		internal void Step( string step )
		{
			if ( "Awake" == step && !awoken )
			{
				awoken = true;
				Call( step );
			}
			else if ( "Start" == step && awoken && !started )
			{
				started = true;
				Call( step );
			}
			else if ( "Update" == step && started )
			{
				Call( step );
			}
			else if ( null == step )
			{
				// A coroutine that yielded an AsyncOperation waits until it is done.
				foreach ( IEnumerator routine in routines.ToArray() )
				{
					AsyncOperation op = routine.Current as AsyncOperation;
					if ( ( null == op || op.isDone ) && !routine.MoveNext() )
					{
						routines.Remove( routine );
					}
				}
			}
		}
	}

	public class Transform : Component
	{
		public List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3( 1f, 1f, 1f );
		public Quaternion localRotation;
		/// <summary>
		/// forward is a plain field, independent of localRotation and the parent, unlike Unity,
		/// where it follows the rotation.
		/// </summary>
		public Vector3 forward = new Vector3( 0f, 0f, 1f );
		protected Transform parentTrans;

		// Keeps the world position, as Unity does.
		public Transform parent
		{
			get { return parentTrans; }
			set
			{
				Vector3 pos = position;
				parentTrans?.children.Remove( this );
				parentTrans = value;
				value?.children.Add( this );
				position = pos;
			}
		}

		public Vector3 position
		{
			get { return null == parentTrans ? localPosition : parentTrans.position + localPosition; }
			set { localPosition = null == parentTrans ? value : value - parentTrans.position; }
		}
	}

	public class Camera : Component
	{
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Material
	{
		public Texture mainTexture;
		protected Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		protected Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetTexture( string name, Texture value )
		{
			textures[name] = value;
		}

		public Texture GetTexture( string name )
		{
			return textures.GetValueOrDefault( name );
		}

		public void SetFloat( string name, float value )
		{
			floats[name] = value;
		}

		public float GetFloat( string name )
		{
			return floats.GetValueOrDefault( name );
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class AudioSource : Component
	{
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude { get { return MathF.Sqrt( x * x + y * y + z * z ); } }
		/// <summary>
		/// A zero vector gives NaN here, unlike Unity, which returns the zero vector.
		/// </summary>
		public Vector3 normalized { get { return this * ( 1f / magnitude ); } }

		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator -( Vector3 a ) { return a * -1f; }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }

		public static float Angle( Vector3 from, Vector3 to )
		{
			float cos = ( from.x * to.x + from.y * to.y + from.z * to.z ) / ( from.magnitude * to.magnitude );
			// If either vector has zero length, this gives NaN, unlike Unity, which returns 0.
			return MathF.Acos( Math.Clamp( cos, -1f, 1f ) ) * 180f / MathF.PI;
		}

		public override string ToString()
		{
			return string.Format( "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z );
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity;
	}

	public static class Mathf
	{
		public static float Min( float a, float b ) { return Math.Min( a, b ); }
		public static float Max( float a, float b ) { return Math.Max( a, b ); }
		public static int Clamp( int value, int min, int max ) { return Math.Clamp( value, min, max ); }
		public static int FloorToInt( float f ) { return (int)Math.Floor( f ); }
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Debug
	{
		public static void Log( object message )
		{
			Console.WriteLine( message );
		}
	}

	public class AsyncOperation
	{
		public bool isDone;
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset;
	}

	public static class Resources
	{
		public static ResourceRequest LoadAsync<T>( string path ) where T : Object, new()
		{
			ResourceRequest req = new ResourceRequest { isDone = true };
			if ( File.Exists( Path.Combine( AppContext.BaseDirectory, "Resources", path + ".png" ) ) )
			{
				req.asset = new T { name = path };
			}
			return req;
		}
	}

	public static class Application
	{
		// The scene loads at the start of the next frame.
		public static AsyncOperation LoadLevelAsync( string name )
		{
			Engine.scene = name;
			return Engine.sceneOp = new AsyncOperation();
		}

		// No browser here.
		public static void OpenURL( string url )
		{
			Console.WriteLine( "Open URL: " + url );
		}
	}

	public static class Handheld
	{
		// No video here: returns when the movie is over, as on a phone.
		public static void PlayFullScreenMovie( string path )
		{
			Console.WriteLine( "Movie " + path + " plays to its end" );
		}
	}

	public class WWW
	{
		public static string EscapeURL( string s )
		{
			return WebUtility.UrlEncode( s );
		}
	}

	public class RequireComponent : Attribute
	{
		public Type type;

		public RequireComponent( Type type )
		{
			this.type = type;
		}
	}
}
