using UnityEngine;
using Xunit;

public class LevelSceneryTests : GameTest
{
	static void EnterLevel1()
	{
		Boot();
		Tap("MenuManager/Menus/Main/Play");
		Tap("MenuManager/Menus/Worlds/World1/Enter");
		Tap("MenuManager/Menus/Levels/Level1");
		Run(4f);
	}

	[Fact]
	public void LightsBlendTheTwoSetupsAlongTheCurveInPingPongAndWriteTheProbes()
	{
		EnterLevel1();
		LightManager lights = LightManager.instance;
		for (int i = 0; i < 200 && lights.LightmapLerp > 0.01f; i++) Run(Program.Frame);
		Assert.True(lights.LightmapLerp <= 0.01f);
		Run(1f);
		// ping-pong: a quarter of the way back up (a loop would be at 0.75, a clamp at 0)
		Assert.Single(Object.FindObjectsOfType<LightManager>());
		Assert.InRange(lights.LightmapLerp, 0.2f, 0.3f);
		Assert.Equal(1f - lights.LightmapLerp, RenderSettings.ambientLight.b, 3);
		Assert.Equal(lights.LightmapLerp, LightmapSettings.lightProbes.coefficients[1], 3);

		Tap("GUI/Menus/Main/Pause");
		float held = lights.LightmapLerp;
		Run(1f);
		Assert.Equal(held, lights.LightmapLerp, 3);
	}

	[Fact]
	public void CameraPivotTiltsWithTheAccelerometerAndShakes()
	{
		EnterLevel1();
		GameObject pivot = Scenes.Make("Pivot", null, 0f, 0f, -10f);
		CameraPivotMove move = pivot.AddComponent<CameraPivotMove>();
		move.shakeModifier = AnimationCurve.Linear(0f, 1f, 1f, 0f);
		Input.acceleration = new Vector3(0.5f, 0f, 0f);
		Run(1f);
		Assert.Equal(6.5f, pivot.transform.eulerAngles.x, 1);
		move.ShakeCamera();
		Run(0.5f);
		Assert.NotEqual(new Vector3(0f, 0f, -10f), pivot.transform.localPosition);
		Run(2f);
		Assert.True(Vector3.Distance(new Vector3(0f, 0f, -10f), pivot.transform.localPosition) < 0.05f);
	}
}
