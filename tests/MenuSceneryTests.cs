/*
 * Checks the menu scene's moving decorations: credit cans that can be knocked off and come back,
 * and the drifting credits strip that follows a finger drag and starts over. It also covers the
 * Info page's totals and the icons pinned to screen corners. Press and Release set a mouse state
 * at a world point seen through the main camera, then let 0.05 seconds run before the next change.
 */
using UnityEngine;
using Xunit;

public class MenuSceneryTests : GameTest
{
	static MenuManager Mm { get { return MenuManager.instance; } }

	static void Press(Vector3 world)
	{
		// Converts the world point to screen pixels so the press lands on whatever object sits
		// there.
		Input.mousePosition = Camera.main.WorldToScreenPoint(world);
		Input.SetMouseButton(0, true);
		Run(0.05f);
	}

	static void Release()
	{
		Input.SetMouseButton(0, false);
		Run(0.05f);
	}

	[Fact]
	public void KnockedCanLeavesTheShelfFallsAwayAndTheCreditsBringItBack()
	{
		Boot();
		Program.Tap("MenuManager/Menus/Main/Options");
		// the cans stand in the credits from the start: a new scroll takes them in on Awake
		GameObject credits = Mm.credits;
		Object.DestroyImmediate(credits.GetComponent<MenuScroll>());
		GameObject can = Scenes.Make("Can", credits.transform, -2f, -3f);
		can.AddComponent<BoxCollider>();
		can.AddComponent<Rigidbody>();
		MenuScroll scroll = credits.AddComponent<MenuScroll>();
		scroll.scrollCollider = credits.AddComponent<BoxCollider>();
		// The new can gets a MenuCan and is the only can the new scroll manages. Its starting
		// position is kept as the shelf spot.
		scroll.cans = new[] { can.AddComponent<MenuCan>() };
		Vector3 shelf = can.transform.position;
		Press(shelf);
		Release();
		// A tap on the can detaches it from the credits and sends it moving along +z; 4 seconds
		// later it has deactivated.
		Assert.Null(can.transform.parent);
		Assert.True(can.rigidbody.velocity.z > 0f);
		Run(4f);
		Assert.False(can.activeSelf);

		Program.Tap("MenuManager/Menus/Options/Back");
		// Reopening Options puts the can back: it is active again, a child of the credits once
		// more, and within 2 units below its shelf height.
		Press(GameObject.Find("MenuManager/Menus/Main/Options").transform.position);
		Release();
		Assert.True(can.activeSelf);
		Assert.Equal(credits.transform, can.transform.parent);
		Assert.True(can.transform.position.y > shelf.y - 2f);
	}

	[Fact]
	public void CreditsDriftFollowTheFingerAndStartOverPastTheEnd()
	{
		Boot();
		MenuScroll credits = Mm.credits.GetComponent<MenuScroll>();
		// A 4 by 10 collider in front of the strip becomes its drag area, and a maxOffset of 3
		// keeps the wrap point close so the loop below reaches it in time.
		GameObject area = Scenes.Make("ScrollArea", credits.transform.parent, 6f, 0f, 1f);
		BoxCollider box = area.AddComponent<BoxCollider>();
		box.size = new Vector3(4f, 10f, 0.1f);
		credits.scrollCollider = box;
		credits.maxOffset = 3f;
		Program.Tap("MenuManager/Menus/Main/Options");
		float start = credits.transform.localPosition.y;
		Run(0.5f);
		float drift = credits.transform.localPosition.y - start;
		// With no input the strip creeps upward; in 0.5 seconds it moves between 0.1 and 1 units.
		Assert.InRange(drift, 0.1f, 1f);

		// a drag down pulls the strip with the finger
		Press(area.transform.position + Vector3.up);
		Input.mousePosition = Camera.main.WorldToScreenPoint(area.transform.position + Vector3.down);
		Run(0.05f);
		Assert.True(MenuScroll.scroll);
		// A drag from 1 unit above the area to 1 unit below moves the strip down by the same 2
		// units, to one decimal place, while the static scroll flag is set.
		Assert.Equal(start + drift - 2f, credits.transform.localPosition.y, 1);
		Release();
		Assert.False(MenuScroll.scroll);

		// drifting past maxOffset, it rushes on and starts over at minOffset
		float top = 0f;
		// Records the highest y until the position drops, with 200 steps of 0.03 seconds as a cap.
		// The drop marks the jump back to minOffset.
		for (int i = 0; i < 200 && credits.transform.localPosition.y >= top; i++)
		{
			top = credits.transform.localPosition.y;
			Run(0.03f);
		}
		// The top lies within 0.5 below twice maxOffset, here between 5.5 and 6, which shows the
		// strip runs on past maxOffset before it starts over.
		Assert.InRange(top, 2f * credits.maxOffset - 0.5f, 2f * credits.maxOffset);
		Assert.Equal(credits.minOffset, credits.transform.localPosition.y, 1);
	}

	[Fact]
	public void InfoShowsTheTotalsComingSoonFollowsTheWorldAndStatsPlateTheClassicBest()
	{
		Boot();
		GameSettings gs = GameSettings.instance;
		gs.selectedWorld = 0;
		gs.selectedLevel = 4;
		// Level 4 of world 0 gets 3 stars and 120 points, and the classic best is set to 700, so
		// the Info page must show these in its totals.
		gs.SetLevelStars(3);
		gs.SetLevelScore(120);
		gs.SetScoreClassic(700);

		GameObject page = Mm.mainMenu.transform.parent.Find("Info").gameObject;
		// MenuComingSoon and StatsPlate are added to the Info page before it opens, so they can
		// update when the page is shown.
		MenuComingSoon soon = page.AddComponent<MenuComingSoon>();
		soon.normalWorld = Scenes.Make("Normal", page.transform);
		soon.comingSoonWorld = Scenes.Make("ComingSoon", page.transform);
		StatsPlate stats = page.AddComponent<StatsPlate>();
		Tap("MenuManager/Menus/Main/Info");
		MenuInfo info = page.GetComponent<MenuInfo>();
		Assert.Equal("3/546", info.collectedStars.text);
		Assert.Equal("120", info.totalScore.text);
		Assert.Equal("0/182", info.speedyValue.text);
		Assert.False(info.challengeButton.gameObject.activeSelf);
		Assert.True(soon.normalWorld.activeSelf && !soon.comingSoonWorld.activeSelf);
		Assert.Equal(700, stats.scoreBest);

		// With the final world selected, reopening Info swaps the normal world object for the
		// coming-soon one.
		gs.selectedWorld = gs.finalWorld;
		Tap("MenuManager/Menus/Info/Back");
		Tap("MenuManager/Menus/Main/Info");
		Assert.True(!soon.normalWorld.activeSelf && soon.comingSoonWorld.activeSelf);
	}

	[Fact]
	public void IconsGlueToTheScreenEdgesOnStartOrOnFadeIn()
	{
		Boot();
		Camera cam = Camera.main;
		// Placed at (1, 1) with glueOnStart set, this icon is moved at start so the top right of
		// its renderer bounds meets the screen's top right corner.
		IconGlue topRight = Scenes.Make("TopRight", Mm.mainMenu.transform, 1f, 1f).AddComponent<IconGlue>();
		topRight.gameObject.AddComponent<MeshRenderer>();
		topRight.GUICamera = cam;
		topRight.Vertical = eLepyVertical.Gora;
		topRight.Horizontal = eLepyHorizontal.Prawo;
		topRight.glueOnStart = true;
		IconGlue bottomLeft = Scenes.Make("BottomLeft", Mm.mainMenu.transform).AddComponent<IconGlue>();
		bottomLeft.gameObject.AddComponent<MeshRenderer>();
		bottomLeft.GUICamera = cam;
		bottomLeft.Vertical = eLepyVertical.Dol;
		bottomLeft.Horizontal = eLepyHorizontal.Lewo;
		// Without glueOnStart this icon stays at the origin until the menu's fade-in fires. Then
		// its bottom left bound, less the 0.5 x Offset, lands on the screen's bottom left corner.
		bottomLeft.Offset = new Vector3(0.5f, 0f, 0f);
		Run(0.1f);
		Vector3 corner = cam.WorldToScreenPoint(topRight.renderer.bounds.max);
		Assert.Equal(Screen.width, corner.x, 0);
		Assert.Equal(Screen.height, corner.y, 0);
		Assert.Equal(Vector3.zero, bottomLeft.transform.localPosition);

		Mm.mainMenu.FireFadeInEvent();
		corner = cam.WorldToScreenPoint(bottomLeft.renderer.bounds.min - bottomLeft.Offset);
		Assert.Equal(0f, corner.x, 0);
		Assert.Equal(0f, corner.y, 0);
	}
}
