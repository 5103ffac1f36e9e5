/*
 * Drives the scripts in src/ through the stub engine and checks the numbers they leave behind. The
 * constructor clears the static input, prefs and load and quit requests, then builds a fresh scene
 * 2. Each test sets tilt, touches, the stick, keys or General's static flags, steps frames of 1/60
 * s, and reads back transforms, cameras, sounds, active flags and PlayerPrefs. Time.timeScale and
 * General's statics are not cleared here: the level's own Start resets them, as
 * LevelStartResetsTheLevelState checks.
 */
using System;
using TouchControlsKit;
using UnityEngine;
using Xunit;

/// <summary>
/// What each script does, on a level joined as the start joins it. The scripts share static
/// state, so the tests stay in this one class, which runs them one at a time.
/// </summary>
public class JobTests
{
	Level level;

	/// <summary>
	/// Input and the load and quit requests are static and outlive a test, so they are cleared
	/// before the level is built, whose Start runs in its constructor.
	/// </summary>
	public JobTests()
	{
		PlayerPrefs.DeleteAll();
		Input.acceleration = new Vector3(0f, 0f, 0f);
		Input.touches = new Touch[0];
		InputManager.SetAxis("Camera", "Horizontal", 0f);
		Application.levelToLoad = -1;
		Application.quitRequested = false;
		level = new Level(2);
	}

	/// <summary>
	/// Frames never calls Load, so a scene asked for stays in Application.levelToLoad, where
	/// SceneButtonsAskForTheirScenes reads it.
	/// </summary>
	static void Frames(int count)
	{
		for (var i = 0; i < count; i++)
		{
			Engine.Frame(1f / 60f);
		}
	}

	/// <summary>
	/// Absolute tolerance of 0.01, so an angle just below 0 must be written as 359.7, not -0.3.
	/// </summary>
	static void Near(double expected, double actual)
	{
		Assert.True(Math.Abs(expected - actual) < 0.01, $"expected {expected}, got {actual}");
	}

	/// <summary>
	/// 181 frames pass the point where completion stops the plane sound, between frames 178 and 181
	/// in the results test; the 200 after the tween callback let the counting end.
	/// </summary>
	void Finish(int stars)
	{
		General.levelstars = stars;
		General.levelcomplete = true;
		Frames(181);
		level.general.OnLevelCompleteTweenFinished();
		Frames(200);
	}

	[Fact]
	public void FlightFliesAlongItsNoseAndTiltSteersWithType1()
	{
		PlayerPrefs.SetInt("TYPE", 1);
		Input.acceleration = new Vector3(0.2f, 0.4f, 0.6f);
		Frames(10);
		var angles = level.plane.transform.eulerAngles;
		Near(2, angles.x);
		Near(1, angles.y);
		Near(0, angles.z);
		Near(12, level.fin.transform.localEulerAngles.x);
		var position = level.plane.transform.position;
		// 60 units a second for 10 frames of 1/60 s is 10 units along the nose.
		Near(10, Math.Sqrt(position.x * position.x + position.y * position.y + position.z * position.z));
		// A positive x pitch turns forward (0, 0, 1) to (0, -sin, cos), so the plane sinks.
		Assert.True(position.y < 0f);
	}

	[Fact]
	public void SteeringUsesMinusZWithoutType1AndIsOffBelowAQuarterOfMaxSpeed()
	{
		Input.acceleration = new Vector3(0f, 0.4f, 0.6f);
		Frames(1);
		Near(359.7, level.plane.transform.eulerAngles.x);
		Near(18, level.fin.transform.localEulerAngles.x);

		// Input.acceleration keeps the tilt, yet at speed 40, below 200 / 4, the pitch stays 0 and
		// 60 frames carry the plane 40 units along z.
		level = new Level(2);
		level.planeController.planeSpeed = 40f;
		Frames(60);
		Near(0, level.plane.transform.eulerAngles.x);
		Near(40, level.plane.transform.position.z);
	}

	[Fact]
	public void RotorTurnsWhilePaused()
	{
		level.general.PauseButton();
		Frames(3);
		// Pausing makes deltaTime 0, so 15 after 3 frames shows 5 degrees a frame that does not
		// scale with time.
		Near(15, level.rotor.transform.localEulerAngles.z);
	}

	[Fact]
	public void SurfaceScrollsInScaledTime()
	{
		Frames(60);
		level.general.PauseButton();
		Frames(60);
		var offset = level.surface.GetComponent<Renderer>().material.mainTextureOffset;
		// Scaled time totals one second, as the paused frames have deltaTime 0, so 0.5 and 0.01
		// are one second's scroll.
		Near(0.5, offset.x);
		Near(0.01, offset.y);
	}

	[Fact]
	public void ChaseCameraFollowsTheTargetAndTheJoystickTurnsThePivot()
	{
		InputManager.SetAxis("Camera", "Horizontal", 1f);
		Frames(1);
		var camera = level.mainCamera.transform.position;
		Near(0, camera.x);
		Near(-9, camera.z);
		Near(5 * 2 / 60.0, camera.y);
		Near(2.5, level.pivot.transform.localEulerAngles.y);
		Frames(1);
		Near(2.5 * 3 / 60.0, level.mainCamera.transform.eulerAngles.y);

		// With no target, one frame picks the plane's own transform again.
		level.cameraControl.target = null;
		Frames(1);
		Assert.Same(level.plane.transform, level.cameraControl.target);
	}

	[Fact]
	public void LevelCompleteCameraPullsBackOnceAndSwingsTo180()
	{
		General.levelcomplete = true;
		Frames(1);
		Near(5, level.pivot.transform.localEulerAngles.y);
		Frames(40);
		Near(180, level.pivot.transform.localEulerAngles.y);
		Near(50, level.cameraControl.distance);
		Near(21, level.cameraControl.height);
	}

	[Fact]
	public void PinchZoomKeepsEachCameraInItsRange()
	{
		var spread = new Touch[]
		{
			new Touch { position = new Vector2(100f, 0f), deltaPosition = new Vector2(-5f, 0f) },
			new Touch { position = new Vector2(200f, 0f), deltaPosition = new Vector2(5f, 0f) }
		};
		Input.touches = spread;
		Frames(1);
		Near(59, level.mainCamera.GetComponent<Camera>().fieldOfView);
		Near(59, level.mapCamera.GetComponent<Camera>().fieldOfView);
		Frames(40);
		// 41 frames at 1 a frame would reach 19, so these are the lower clamps: 20 for the chase
		// camera, 30 for the map camera.
		Near(20, level.mainCamera.GetComponent<Camera>().fieldOfView);
		Near(30, level.mapCamera.GetComponent<Camera>().fieldOfView);

		// Reversed, the fingers close from 110 to 100 apart; 60 frames would take 20 to 80, and
		// both stop at 60.
		spread[0].deltaPosition = new Vector2(5f, 0f);
		spread[1].deltaPosition = new Vector2(-5f, 0f);
		Frames(60);
		Near(60, level.mainCamera.GetComponent<Camera>().fieldOfView);
		Near(60, level.mapCamera.GetComponent<Camera>().fieldOfView);
	}

	[Fact]
	public void LevelStartResetsTheLevelState()
	{
		PlayerPrefs.SetFloat("SoundVolume", 0.8f);
		Time.timeScale = 0f;
		Screen.sleepTimeout = 0;
		General.gameOver = true;
		General.levelcomplete = true;
		General.levelstars = 3;
		level = new Level(2);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Near(0.8, AudioListener.volume);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(General.gameOver || General.levelcomplete);
		Assert.Equal(0, General.levelstars);
	}

	[Fact]
	public void EscapePausesAndTheClosingTweensResume()
	{
		Input.keysDown.Add(KeyCode.Escape);
		Frames(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(level.controls.activeSelf || level.mapCamera.activeSelf);
		// One call leaves the game paused; only the second resumes it.
		level.general.OnPauseTweenFinished();
		Assert.Equal(0f, Time.timeScale);
		level.general.OnPauseTweenFinished();
		Assert.Equal(1f, Time.timeScale);
		Assert.True(level.controls.activeSelf && level.mapCamera.activeSelf);

		level.general.PauseButton();
		level.general.OnQuitTweenFinished();
		level.general.OnQuitTweenFinished();
		Assert.Equal(1f, Time.timeScale);
		Assert.True(level.controls.activeSelf);
		level.general.QuitGameYesButton();
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void SpeedTogglesBetween1xAnd2x()
	{
		level.general.TimeChangeButton();
		Assert.Equal(2f, Time.timeScale);
		level.general.TimeChangeButton();
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void WhilePausedEscapeAndSpeedDoNothingButAt2xEscapePauses()
	{
		level.general.PauseButton();
		level.general.OtherGUIShow();
		level.general.TimeChangeButton();
		Input.keysDown.Add(KeyCode.Escape);
		Frames(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(level.controls.activeSelf);

		Time.timeScale = 2f;
		Input.keysDown.Add(KeyCode.Escape);
		Frames(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(level.controls.activeSelf);
	}

	[Fact]
	public void GameOverFreezesTwoSecondsAfterTheCrash()
	{
		PlayerPrefs.SetFloat("SoundVolume", 1f);
		// Volume 1 is set before the level is rebuilt, so its Start begins at full volume and the
		// drop to 0 shows the freeze.
		level = new Level(2);
		General.gameOver = true;
		// 110 frames is under two seconds at 60 a second and 125 is over, so the freeze falls
		// between them.
		Frames(110);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(level.controls.activeSelf);
		Frames(15);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(level.controls.activeSelf || level.mapCamera.activeSelf);
	}

	[Fact]
	public void ResultsCountTheBonusesAndAddTheDoubledTotalToCashOnce()
	{
		Frames(60);
		General.levelstars = 2;
		General.levelcomplete = true;
		Frames(178);
		Assert.True(level.general.planeSound.isPlaying);
		Frames(3);
		Assert.False(level.general.planeSound.isPlaying);
		Assert.False(level.planeController.enabled);
		Assert.False(level.controls.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("CASH"));

		level.general.OnLevelCompleteTweenFinished();
		Frames(5);
		Assert.True(level.general.countingSound.isPlaying);
		Frames(200);
		Assert.False(level.general.countingSound.isPlaying);
		var cash = PlayerPrefs.GetInt("CASH");
		// Read with the next test: 99 is levelTime 100 less the one second flown, 200 goes with
		// two stars, and a part from 60 to 89 varies; the sum is doubled.
		Assert.InRange(cash, (99 + 60 + 200) * 2, (99 + 89 + 200) * 2);
		// 300 more frames leave CASH as it was, so the total is added once.
		Frames(300);
		Assert.Equal(cash, PlayerPrefs.GetInt("CASH"));
	}

	[Fact]
	public void TimeBonusStopsAtZeroAndStarsAbove3LeaveTheResultsOff()
	{
		level.general.levelTime = 0;
		// 3600 frames is 60 seconds with levelTime already 0, so the time part stays 0.
		Frames(3600);
		Finish(1);
		Assert.InRange(PlayerPrefs.GetInt("CASH"), (60 + 100) * 2, (89 + 100) * 2);

		PlayerPrefs.DeleteAll();
		level = new Level(2);
		Finish(4);
		Assert.Equal(0, PlayerPrefs.GetInt("CASH"));
	}

	[Fact]
	public void StarSoundsPlayUpToLevelstarsTimes()
	{
		General.levelstars = 2;
		for (var i = 0; i < 2; i++)
		{
			level.general.SoundPlayStar();
			Assert.True(level.general.bonusSound.isPlaying);
			// Stopped each time so that isPlaying shows whether this call played; the third call,
			// past levelstars, plays nothing.
			level.general.bonusSound.Stop();
		}
		level.general.SoundPlayStar();
		Assert.False(level.general.bonusSound.isPlaying);
	}

	[Fact]
	public void DoubleEarningsAddsTheTotalOnceMore()
	{
		Finish(3);
		var cash = PlayerPrefs.GetInt("CASH");
		Assert.True(cash > 0);
		level.general.DoubleButton();
		Assert.True(level.doublePanel.activeSelf);
		Assert.False(level.doubleButton.activeSelf);
		level.general.ShareButton();
		Assert.Equal(2 * cash, PlayerPrefs.GetInt("CASH"));
		Assert.False(level.doublePanel.activeSelf);
	}

	[Fact]
	public void ProgressUnlocksTheNextLevelAndStoresTheStars()
	{
		// Scene 5 unlocks LEVEL5, stores the stars one lower under LEVEL4STARS, and writes no
		// other key.
		level = new Level(5);
		General.levelstars = 3;
		level.general.StoreVariables();
		Assert.Equal(1, PlayerPrefs.GetInt("LEVEL5"));
		Assert.Equal(3, PlayerPrefs.GetInt("LEVEL4STARS"));
		Assert.Equal(2, PlayerPrefs.values.Count);
	}

	[Fact]
	public void ProgressInScene21StoresStarsOnlyAndOutside2To21Nothing()
	{
		level = new Level(21);
		General.levelstars = 2;
		level.general.StoreVariables();
		Assert.Equal(2, PlayerPrefs.GetInt("LEVEL20STARS"));
		Assert.Single(PlayerPrefs.values);

		PlayerPrefs.DeleteAll();
		level = new Level(22);
		level.general.StoreVariables();
		Assert.Empty(PlayerPrefs.values);
	}

	[Fact]
	public void SceneButtonsAskForTheirScenes()
	{
		level.general.MainMenuButton();
		Assert.Equal(1, Application.levelToLoad);
		level.general.RestartButton();
		Assert.Equal(2, Application.levelToLoad);
		level.general.NextLevelButton();
		Assert.Equal(3, Application.levelToLoad);
	}
}
