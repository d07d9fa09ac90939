/*
 * Drives the level's scenery and effect components through the engine host and checks what they
 * visibly do to transforms, velocities, meshes, lights and played sounds. Most tests boot and
 * enter level 1 first, then build extra objects with Scenes.Make and advance time with Run. New
 * components are often added to an inactive object and the object activated only after their
 * fields are set, so they start with the test's values. Several tests tap the GUI pause button and
 * check that a value stays still over one more second.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelSceneryTests : GameTest
{
	[Fact]
	public void LightsBlendTheTwoSetupsAlongTheCurveInPingPongAndWriteTheProbes()
	{
		Boot();
		EnterLevel1();
		LightManager lights = LightManager.instance;
		// Steps single frames, at most 200, until the blend has sunk to about 0, so the one-second
		// run that follows starts from the bottom of the curve.
		for (int i = 0; i < 200 && lights.LightmapLerp > 0.01f; i++) Run(Program.Frame);
		Assert.True(lights.LightmapLerp <= 0.01f);
		Run(1f);
		// ping-pong: a quarter of the way back up (a loop would be at 0.75, a clamp at 0)
		Assert.Single(Object.FindObjectsOfType<LightManager>());
		Assert.InRange(lights.LightmapLerp, 0.2f, 0.3f);
		// Ambient blue runs opposite to the blend and probe coefficient 1 follows it: at a blend
		// of 0.25, ambient blue is 0.75 and the coefficient 0.25.
		Assert.Equal(1f - lights.LightmapLerp, RenderSettings.ambientLight.b, 3);
		Assert.Equal(lights.LightmapLerp, LightmapSettings.lightProbes.coefficients[1], 3);

		// Pausing freezes the blend: a further second leaves it unchanged to three decimals.
		Tap("GUI/Menus/Main/Pause");
		float held = lights.LightmapLerp;
		Run(1f);
		Assert.Equal(held, lights.LightmapLerp, 3);
	}

	[Fact]
	public void CameraPivotTiltsWithTheAccelerometerAndShakes()
	{
		Boot();
		EnterLevel1();
		GameObject pivot = Scenes.Make("Pivot", null, 0f, 0f, -10f);
		CameraPivotMove move = pivot.AddComponent<CameraPivotMove>();
		// The shake fades linearly from full strength at time 0 to none at time 1.
		move.shakeModifier = AnimationCurve.Linear(0f, 1f, 1f, 0f);
		// A sideways tilt of 0.5; after a second the pivot's x angle is expected at 6.5 degrees.
		Input.acceleration = new Vector3(0.5f, 0f, 0f);
		Run(1f);
		Assert.Equal(6.5f, pivot.transform.eulerAngles.x, 1);
		move.ShakeCamera();
		Run(0.5f);
		// Half a second into the shake the pivot is off its rest point; two seconds later it is
		// back within 0.05 of it.
		Assert.NotEqual(new Vector3(0f, 0f, -10f), pivot.transform.localPosition);
		Run(2f);
		Assert.True(Vector3.Distance(new Vector3(0f, 0f, -10f), pivot.transform.localPosition) < 0.05f);
	}

	/// <summary>
	/// Holds two touches d pixels apart, centred on x 0, for one second at each spacing, so the
	/// pivot sees the fingers move from one distance to the other.
	/// </summary>
	static void Pinch(float from, float to)
	{
		foreach (float d in new[] { from, to })
		{
			Input.touches = new[] { new Touch { position = new Vector2(-d / 2f, 0f) }, new Touch { position = new Vector2(d / 2f, 0f) } };
			Run(1f);
		}
	}

	[Fact]
	public void CameraPivotPinchZoomsOutAndInWithinItsLimits()
	{
		Boot();
		// No level is entered here: the pivot works alone in the menu scene.
		Transform pivot = Scenes.Make("Pivot", null, 0f, 0f, -10f).transform;
		pivot.gameObject.AddComponent<CameraPivotMove>();
		// spreading the fingers from one inch to three backs off to a quarter zoom while held, half once let go
		Pinch(320f, 960f);
		Assert.True(CameraPivotMove.isZooming);
		Assert.Equal(-40f, pivot.localPosition.z, 0);
		Input.touches = new Touch[0];
		Run(1f);
		Assert.False(CameraPivotMove.isZooming);
		Assert.Equal(-20f, pivot.localPosition.z, 1);
		// Closing the fingers from 960 to 320 pixels brings the pivot in from the released -20 to
		// -5.
		Pinch(960f, 320f);
		Assert.Equal(-5f, pivot.localPosition.z, 1);
	}

	[Fact]
	public void WindPushesEachMovingObjectInsideItOnceAndNotWhilePaused()
	{
		Boot();
		EnterLevel1();
		// Each can gets a forward speed of 1 so it counts as moving; can 1 also gets a second
		// collider, which must not make the wind push it twice.
		Rigidbody[] cans = new Rigidbody[3];
		for (int i = 0; i < 3; i++)
		{
			cans[i] = GameObject.Find("Level/Can" + i).rigidbody;
			cans[i].velocity = Vector3.forward;
		}
		cans[1].gameObject.AddComponent<BoxCollider>();
		// The box is 2 wide around x -0.6 and 10 deep around z 5, so it spans x -1.6 to 0.4 and z
		// 0 to 10; can 2 is expected to lie outside it.
		GameObject go = Scenes.Make("Wind", null, -0.6f, 0f, 5f);
		go.SetActive(false);
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 10f);
		go.GetComponent<BoxCollider>().isTrigger = true;
		WindArea wind = go.AddComponent<WindArea>();
		// Equal bounds make the force a fixed 300 upward.
		wind.forceMin = wind.forceMax = new Vector3(0f, 300f, 0f);
		wind.particleSystems = new ParticleSystem[0];
		go.SetActive(true);
		Run(0.5f);
		Assert.True(cans[0].velocity.y > 0.1f);
		// Can 1, with two colliders, ends with the same upward speed as can 0, so it was pushed
		// once.
		Assert.Equal(cans[0].velocity.y, cans[1].velocity.y, 4);
		Assert.Equal(0f, cans[2].velocity.y);
		Tap("GUI/Menus/Main/Pause");
		Vector3 held = cans[0].velocity;
		Run(1f);
		Assert.True(held == cans[0].velocity);
	}

	[Fact]
	public void ABallLeavingTwoShootAreasIsCountedOnce()
	{
		Boot();
		EnterLevel1();
		// An extra shoot area overlapping the level's; its barriers and spawn point all share one
		// empty child.
		GameObject go = Scenes.Make("Inner", null, 0f, -1f, -2f);
		go.SetActive(false);
		go.AddComponent<BoxCollider>().size = new Vector3(8f, 8f, 8f);
		go.GetComponent<BoxCollider>().isTrigger = true;
		ShootArea inner = go.AddComponent<ShootArea>();
		inner.leftBarrier = inner.rightBarrier = inner.ballSpawnPoint = Scenes.Make("Barrier", go.transform);
		go.SetActive(true);
		GameStatusSingleplayer status = GameStatusSingleplayer.instance;
		Ball[] balls = Object.FindObjectsOfType<Ball>();
		// Launches the three balls upward one at a time: LevelFinished is scheduled only after the
		// third has left, so each ball counts once though it leaves two areas.
		for (int i = 0; i < 3; i++)
		{
			balls[i].rigidbody.velocity = Vector3.up * 10f;
			Run(1.5f);
			Assert.Equal(i == 2, status.IsInvoking("LevelFinished"));
		}
	}

	[Fact]
	public void StarLightsOnceWithItsEffectAndPushesLikePushObjectFromItsPlace()
	{
		Boot();
		EnterLevel1();
		Rigidbody can0 = GameObject.Find("Level/Can0").rigidbody, can2 = GameObject.Find("Level/Can2").rigidbody;
		// A push of 30 leaves can 0 moving forward at 1 and spinning about x at 1; the star below
		// must give can 2 the same pair from a push of 30 forward.
		PushObject push = Scenes.Make("Push", null, -1f, 1f, 5f).AddComponent<PushObject>();
		push.body = can0;
		push.force = 30f;
		push.SendMessage("Push");
		Assert.True(can0.velocity == Vector3.forward && can0.angularVelocity == Vector3.right);

		GameObject star = Scenes.Make("Star", null, 1f, 1f, 5f);
		star.SetActive(false);
		// The on and off children start hidden; toggling shows one and hides the other.
		GameObject on = Scenes.Make("on", star.transform), off = Scenes.Make("off", star.transform);
		star.AddComponent<Animation>();
		GuiStar guiStar = star.AddComponent<GuiStar>();
		guiStar.fx = Scenes.Make("Sparks");
		guiStar.fx.AddComponent<ParticleSystem>();
		star.SetActive(true);
		Assert.False(on.activeSelf || off.activeSelf);
		// Toggled on twice: one particle system and a single push's velocity show the second call
		// added nothing.
		guiStar.Toggle(true, can2, Vector3.forward * 30f);
		guiStar.Toggle(true, can2, Vector3.forward * 30f);
		Assert.True(on.activeSelf && !off.activeSelf && star.animation.isPlaying);
		Assert.Single(star.GetComponentsInChildren<ParticleSystem>());
		Assert.True(can2.velocity == Vector3.forward && can2.angularVelocity == Vector3.right);
		guiStar.Toggle(false);
		Assert.True(off.activeSelf && !on.activeSelf);
	}

	[Fact]
	public void SfxTriggerSoundsForFastBallsAndCustomAudioSourcePlaysItsClips()
	{
		Boot();
		// Clears the clips played during boot so that only this test's sounds are counted.
		AudioSource.played.Clear();
		AudioClip hit = new AudioClip { name = "Hit" };
		// Placed at height 50, away from the level's objects, so only the test balls touch it.
		SfxTrigger sfx = Scenes.Make("Sfx", null, 0f, 50f).AddComponent<SfxTrigger>();
		sfx.hitAudio = new CustomAudioSourceData { clips = new[] { hit } };
		BoxCollider box = sfx.gameObject.AddComponent<BoxCollider>();
		// One pass with the box as a trigger and one as a solid collider, so both contact paths
		// are checked.
		foreach (bool trigger in new[] { true, false })
		{
			box.isTrigger = trigger;
			// a slow ball and a fast can stay silent: one hit each way
			foreach ((string tag, float speed) in new[] { ("ball", 0.5f), ("Untagged", 5f), ("ball", 5f) })
			{
				// Each ball is made inside the box, given one frame to register the contact, then
				// destroyed before the next.
				GameObject ball = Scenes.Make("Ball", null, 0f, 50f);
				ball.tag = tag;
				ball.AddComponent<SphereCollider>();
				ball.AddComponent<Rigidbody>().useGravity = false;
				ball.rigidbody.velocity = Vector3.up * speed;
				Run(Program.Frame);
				Object.Destroy(ball);
			}
		}
		// Only the fast ball tagged ball sounds, once per pass, which gives two hits.
		Assert.Equal(new[] { hit, hit }, AudioSource.played);

		GameObject go = Scenes.Make("Voice");
		go.SetActive(false);
		go.AddComponent<AudioSource>();
		AudioClip a = new AudioClip { name = "A" }, b = new AudioClip { name = "B" };
		// playOnAwake plays a clip on activation and PlayIdx2 plays another: with the two hits
		// that makes 4, and the source ends on clip b.
		go.AddComponent<CustomAudioSource>().data = new CustomAudioSourceData { playOnAwake = true, clips = new[] { a, b } };
		go.SetActive(true);
		Run(Program.Frame);
		go.SendMessage("PlayIdx2");
		Assert.Equal(4, AudioSource.played.Count);
		Assert.Same(b, go.audio.clip);
	}

	[Fact]
	public void CustomPlaneBuildsItsGridAndWavesItWhileTheGameRuns()
	{
		Boot();
		EnterLevel1();
		GameObject go = Scenes.Make("Water");
		go.SetActive(false);
		CustomPlane plane = go.AddComponent<CustomPlane>();
		// A 2 by 2 grid has 3 by 3 = 9 vertices; the first quad's two triangles are 0, 1, 3 and 1,
		// 4, 3.
		plane.rows = plane.columns = 2;
		plane.useUV = true;
		plane.animSpeed = 1f;
		plane.uvAnimSpeed = Vector2.right;
		plane.color = Color.red;
		go.SetActive(true);
		Run(1f);
		Mesh mesh = go.GetComponent<MeshFilter>().mesh;
		Assert.Equal(9, mesh.vertices.Length);
		Assert.Equal(new[] { 0, 1, 3, 1, 4, 3 }, mesh.triangles[..6]);
		// the first column never waves: its x is doubled
		Assert.True(mesh.vertices[0] == new Vector3(-10f, 0f, -5f));
		Assert.Equal(2f, mesh.uv[0].x, 1);
		Assert.Equal(Color.red, go.renderer.material.color);
		// Pausing holds the UV scroll: a further second leaves uv x unchanged.
		Tap("GUI/Menus/Main/Pause");
		float held = mesh.uv[0].x;
		Run(1f);
		Assert.Equal(held, mesh.uv[0].x);
	}

	[Fact]
	public void TheBootBarFillsAndTheWorldDotsFollowTheSelectedWorld()
	{
		Application.LoadLevel("Boot");
		ProgressBar bar = Object.FindObjectOfType<ProgressBar>();
		// Reads the bar's private texture scale by reflection.
		FieldInfo scale = typeof(ProgressBar).GetField("m_vTextureScale", BindingFlags.NonPublic | BindingFlags.Instance);
		// the bar's texture is stretched by 1 / (2 * value): empty until the menu loads, then full
		Run(1f);
		// 500 = 1 / (2 × 0.001), so the bar is almost empty; the 0.5 below is 1 / (2 × 1), full.
		Assert.Equal(500f, ((Vector2)scale.GetValue(bar)).x, 1);
		Run(0.8f);
		Assert.Equal(0.5f, ((Vector2)scale.GetValue(bar)).x, 3);
		// By now the menu has loaded, so Play opens the worlds slider and its dots.
		Run(3f);
		Tap("MenuManager/Menus/Main/Play");
		GuiDot[] dots = GameObject.Find("MenuManager/Menus/Worlds").GetComponent<MenuSlider>().dots;
		for (int selected = 0; selected < 2; selected++)
		{
			if (selected == 1)
			{
				// Dot2 selects the second world, index 1.
				Tap("MenuManager/Menus/Worlds/Dot2");
				Run(1f);
			}
			for (int i = 0; i < 2; i++)
			{
				// A lit dot has icon scale 1.4, highlight alpha 1 and icon alpha 0; an unlit one
				// has 0.8, 0 and 1.
				float lit = i == selected ? 1f : 0f;
				Assert.Equal(0.8f + 0.6f * lit, dots[i].icon.transform.localScale.x, 1);
				Assert.Equal(lit, dots[i].highlight.material.color.a, 1);
				Assert.Equal(1f - lit, dots[i].icon.material.color.a, 1);
			}
		}
	}
}
