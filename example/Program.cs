// The start: plays the engine's part for one level of the flying game. It builds the level's
// objects with the scripts in src/ on the stand-ins in stubs/, runs its frames and feeds them the
// input typed on standard input, one command a line (see the README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TouchControlsKit;
using UnityEngine;

/// <summary>
/// The objects of one level, joined as the level's scene joins them.
/// </summary>
public class Level
{
	public readonly GameObject plane, fin, rotor, pivot, mainCamera, mapCamera, controls, surface, doubleButton, doublePanel;
	public readonly PlaneController planeController;
	public readonly CameraControl cameraControl;
	public readonly General general;

	/// <summary>
	/// Builds scene number scene from nothing: the previous level's objects are dropped, the new
	/// ones are made and wired, and Start runs on them before the constructor returns.
	/// </summary>
	public Level(int scene)
	{
		Engine.Unload();
		// Set before StartBehaviours below, so any Start that reads the scene number sees this
		// one.
		Application.loadedLevel = scene;

		// The tag is what GameObject.FindGameObjectWithTag matches, so a script searching for it
		// gets this plane while the plane is active.
		plane = new GameObject("Plane") { tag = "Jahaz" };
		planeController = plane.AddComponent<PlaneController>();
		planeController.maxSpeed = 200f;
		planeController.planeSpeed = 60f;
		planeController.rearLeftFin = fin = Child("RearLeftFin");
		planeController.rearRightFin = Child("RearRightFin");
		planeController.leftWingRotationFin = Child("LeftWingFin");
		planeController.rightWingRotationFin = Child("RightWingFin");
		rotor = Child("Rotor");
		rotor.AddComponent<Pakkha>();
		planeController.rotors = new[] { rotor };
		pivot = Child("CameraPivot");

		mainCamera = new GameObject("MainCamera");
		mainCamera.AddComponent<Camera>();
		cameraControl = mainCamera.AddComponent<CameraControl>();
		// target and cameraTarget both point at the pivot, a child that moves and turns with the
		// plane.
		cameraControl.target = pivot.transform;
		cameraControl.cameraTarget = pivot;

		mapCamera = new GameObject("MapCamera");
		mapCamera.AddComponent<Camera>();
		mapCamera.AddComponent<ZoomCamera>();
		controls = new GameObject("Controls");

		surface = new GameObject("Surface");
		surface.AddComponent<Renderer>();
		surface.AddComponent<Scroll_Mapping>();

		doubleButton = new GameObject("DoubleEarningsButton");
		doublePanel = new GameObject("DoubleEarningsPanel");
		// Inactive from the start: Engine runs none of its behaviours and FindGameObjectWithTag
		// skips it until SetActive(true) is called.
		doublePanel.SetActive(false);

		var game = new GameObject("General");
		general = game.AddComponent<General>();
		general.planeSound = game.AddComponent<AudioSource>();
		general.countingSound = game.AddComponent<AudioSource>();
		general.bonusSound = game.AddComponent<AudioSource>();
		general.planeSound.Play();
		general.doubleEarningsButton = doubleButton;
		general.doubleEarningsPanel = doublePanel;
		general.levelPlayer = plane;
		general.controlerGUI = controls;
		general.mapCamera = mapCamera;
		general.levelTime = 100;
		// Start runs as the scene loads, so that what is typed next acts on a started level.
		Engine.StartBehaviours();
	}

	/// <summary>
	/// Parents a new object to the plane, so its world position and rotation follow the plane's
	/// through Transform, and it stops running while the plane is inactive.
	/// </summary>
	GameObject Child(string name)
	{
		var child = new GameObject(name);
		child.transform.parent = plane.transform;
		return child;
	}
}

public static class Program
{
	static Level level;

	static void Main()
	{
		// Invariant culture, so float.Parse reads 0.5 with a point and Show prints a point,
		// whatever the machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		level = new Level(2);
		Console.WriteLine("scene 2 loaded");
		string line;
		// quitRequested is checked before each read, so a command that makes a script quit ends
		// the loop without waiting for another line.
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try
			{
				if (words.Length > 0)
				{
					Command(words);
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("not a command: " + line);
			}
		}
		if (Application.quitRequested)
		{
			Console.WriteLine("the game quits");
		}
	}

	static void Command(string[] words)
	{
		switch (words[0])
		{
		case "tilt":
			Input.acceleration = new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
			break;
		case "touch":
			// A bare touch lifts all fingers; otherwise exactly two fingers are read from words 1
			// to 8, for example touch 100 0 -5 0 200 0 5 0.
			Input.touches = words.Length == 1 ? new Touch[0] : new[] { Finger(words, 1), Finger(words, 5) };
			break;
		case "stick":
			InputManager.SetAxis("Camera", "Horizontal", float.Parse(words[1]));
			break;
		case "key":
			// keysDown is cleared at the end of Engine.Frame, so the key counts as pressed for the
			// next frame only.
			Input.keysDown.Add(Enum.Parse<KeyCode>(words[1]));
			break;
		case "pref":
			// A value that parses as an int is stored as one: pref SoundVolume 1 stores int 1,
			// which GetFloat reads as 0, so a float needs a point, as in 1.0.
			if (int.TryParse(words[2], out var number))
			{
				PlayerPrefs.SetInt(words[1], number);
			}
			else
			{
				PlayerPrefs.SetFloat(words[1], float.Parse(words[2]));
			}
			break;
		case "finish":
			General.levelstars = int.Parse(words[1]);
			General.levelcomplete = true;
			break;
		case "crash":
			General.gameOver = true;
			break;
		case "frames":
			// Load runs after each frame, so a scene asked for during a frame is built before the
			// next one; a count of 0 or less runs nothing.
			for (var n = int.Parse(words[1]); n > 0; n--)
			{
				Engine.Frame(1f / 60f);
				Load();
			}
			break;
		case "show":
			Show();
			break;
		default:
			// Any other word is taken as the exact, case-sensitive name of a public parameterless
			// method declared on General itself, such as PauseButton, and called on the current
			// level's General.
			var method = typeof(General).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
			if (method == null)
			{
				Console.WriteLine("General has no method " + words[0]);
				break;
			}
			method.Invoke(level.general, null);
			// The called method may have asked for a scene, as MainMenuButton does.
			Load();
			break;
		}
	}

	static Touch Finger(string[] words, int first)
	{
		// Reads four floats from first: position x and y, then deltaPosition x and y.
		return new Touch
		{
			position = new Vector2(float.Parse(words[first]), float.Parse(words[first + 1])),
			deltaPosition = new Vector2(float.Parse(words[first + 2]), float.Parse(words[first + 3]))
		};
	}

	/// <summary>
	/// Loads the scene that a script asked for: a level anew, but not the main menu, scene 1.
	/// </summary>
	static void Load()
	{
		var scene = Application.levelToLoad;
		if (scene < 0)
		{
			return;
		}
		// Cleared before building, so that each request is acted on once.
		Application.levelToLoad = -1;
		// Scenes 0 and 1 are refused and the current level keeps running.
		if (scene < 2)
		{
			Console.WriteLine("scene " + scene + " (the main menu) is not in this code");
			return;
		}
		level = new Level(scene);
		Console.WriteLine("scene " + scene + " loaded");
	}

	static void Show()
	{
		var camera = level.mainCamera.transform;
		var offset = level.surface.GetComponent<Renderer>().material.mainTextureOffset;
		Console.WriteLine($"scene {Application.loadedLevel}, timeScale {Time.timeScale}, volume {AudioListener.volume}, sleepTimeout {Screen.sleepTimeout}, gameOver {General.gameOver}, levelcomplete {General.levelcomplete}, levelstars {General.levelstars}");
		Console.WriteLine($"plane position {V(level.plane.transform.position)} angles {V(level.plane.transform.eulerAngles)}, fin {level.fin.transform.localEulerAngles.x:0.##}, rotor {level.rotor.transform.localEulerAngles.z:0.##}");
		Console.WriteLine($"camera position {V(camera.position)} angles {V(camera.eulerAngles)}, fieldOfView {level.mainCamera.GetComponent<Camera>().fieldOfView:0.##}, pivot yaw {level.pivot.transform.localEulerAngles.y:0.##}");
		Console.WriteLine($"map camera fieldOfView {level.mapCamera.GetComponent<Camera>().fieldOfView:0.##}, surface offset ({offset.x:0.###}, {offset.y:0.###})");
		Console.WriteLine($"active: controls {level.controls.activeSelf}, map camera {level.mapCamera.activeSelf}, double button {level.doubleButton.activeSelf}, double panel {level.doublePanel.activeSelf}; PlaneController enabled {level.planeController.enabled}");
		Console.WriteLine($"playing: plane sound {level.general.planeSound.isPlaying}, counting sound {level.general.countingSound.isPlaying}, bonus sound {level.general.bonusSound.isPlaying}");
		Console.WriteLine("prefs: " + string.Join(", ", PlayerPrefs.values.Select(p => p.Key + " " + p.Value)));
	}

	static string V(Vector3 v)
	{
		return $"({v.x:0.##}, {v.y:0.##}, {v.z:0.##})";
	}
}
