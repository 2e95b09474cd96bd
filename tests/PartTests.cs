/*
 * Runs the game's parts inside the stub engine and checks what they leave behind. Most tests call
 * Play.Start to build a scene, advance simulated time with Play.Run, and pass input as strings
 * such as "w", "e" or "mousex=-3.65". They then assert on the player, the ground mesh, the
 * controllers and the save files. Many tests end by requiring Host.exceptionCount to be zero, so a
 * script that throws during a frame fails the test even when every other assertion holds. Box and
 * Lit build extra objects by hand, and the save round trip and the grass layout tests run without
 * any scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

public class PartTests
{
	/// <summary>
	/// Creates an object whose name and tag are both set to tag, placed at a world position, with a
	/// trigger cube 4 units on each side. Tests drop it on the player to stand inside a tagged
	/// zone, and one test turns isTrigger off to get a solid block instead.
	/// </summary>
	static GameObject Box(string tag, Vector3 at)
	{
		GameObject go = new GameObject(tag);
		go.tag = tag;
		go.transform.position = at;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(4, 4, 4);
		box.isTrigger = true;
		return go;
	}
	/// <summary>
	/// Builds a child of parent that keeps its local offset because SetParent is given false. It
	/// holds an AudioSource and a single child that carries the Light, which GetChild(0) finds
	/// because that child is the only one.
	/// </summary>
	static GameObject Lit(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.AddComponent<AudioSource>();
		new GameObject("Light").transform.SetParent(go.transform, false);
		go.transform.GetChild(0).gameObject.AddComponent<Light>();
		return go;
	}

	[Fact]
	public void SavedRunPlacesGravesAndSkipsIntroLines()
	{
		Play.Start();
		// A death save is written before the level starts. The test expects the grave at the
		// second vector, (10, 0, -12), and not at the first one.
		SaveController.instance.SaveData(new Vector3(8, 1, -12), new Vector3(10, 0, -12), Vector3.zero, false);
		Host.StartLevel(Scene.Level);
		// One frame after the level starts is enough for the save to be read and the grave stone
		// to be placed.
		Host.Step();
		Assert.True(SaveController.instance.HasSave());
		Assert.Equal(new Vector3(10, 0, -12), Assert.Single(GameplayController.instance.graveStones).transform.position);
		Play.Run(3);
		Play.Run(1, "w");
		// A single press of e in one frame is expected to reach the Main stage, because the intro
		// lines are skipped when a save exists.
		Play.Run(0.03f, "e");
		Assert.Equal(GameplayController.GameStage.Main, GameplayController.instance.gameStage);
		// 2.5 s after that press the text has faded out but control is still off. Control returns
		// within one more second, and the player is no longer immortal.
		Play.Run(2.5f);
		Assert.Equal(0, TextOverlay.instance.textComponent.color.a);
		Assert.False(Play.Player.GetComponent<CharacterMotor>().canControl);
		Play.Run(1);
		Assert.True(Play.Player.GetComponent<CharacterMotor>().canControl);
		Assert.False(Play.Player.immortal);
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void CheckpointStopsDrainAndRestoresKeptTriangles()
	{
		Play.Start();
		Play.Run(3);
		// Slot 3 is killed before the checkpoint is taken, so it must stay dead after returning
		// there. Slot 6 is killed after the checkpoint and is expected to come back.
		Play.Ground.ChangeSlotToDead(3);
		Play.Run(0.3f, "w");
		PlayerScript p = Play.Player;
		Assert.Equal(PlayerScript.EnergyState.Checkpoint, p.energyState);
		float e = p.getEnergy();
		// Energy is expected to stay exactly the same while the player is in the Checkpoint state,
		// meaning no drain.
		Play.Run(0.5f);
		Assert.Equal(e, p.getEnergy());
		Vector3 checkpoint = p.lastCheckpoint;
		Play.Run(0.5f, "w");
		Assert.Equal(PlayerScript.EnergyState.Default, p.energyState);
		Play.Ground.ChangeSlotToDead(6);
		// In stage Main2, standing inside an endpoint trigger is expected to switch the state to
		// Checkpoint within 0.1 s.
		GameplayController.instance.gameStage = GameplayController.GameStage.Main2;
		GameObject end = Box("endpoint", p.transform.position);
		Play.Run(0.1f);
		Assert.Equal(PlayerScript.EnergyState.Checkpoint, p.energyState);
		Object.Destroy(end);
		// The state is reset by hand so that the next check shows the hitboard zone stopping the
		// drain by itself.
		p.energyState = PlayerScript.EnergyState.Default;
		Box("hitboard", p.transform.position);
		e = p.getEnergy();
		Play.Run(0.5f);
		Assert.Equal(e, p.getEnergy());
		// Returning to the checkpoint restores energy to 1 and the position recorded there, and it
		// revives only the triangles killed after that point.
		p.GoToPreviousCheckpoint();
		Assert.Equal(1, p.getEnergy());
		Assert.True(Play.Ground.IsTriDead(3));
		Assert.False(Play.Ground.IsTriDead(6));
		Assert.Equal(checkpoint, p.transform.position);
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void WaypointsFreezeAndGoToPositionUndoes()
	{
		Play.Start();
		Play.Run(3);
		PlayerScript p = Play.Player;
		Screen.showCursor = false;
		// Opening the waypoints freezes movement and mouse look, makes the player immortal, shows
		// the cursor and shows the waypoint UI. GoToPosition then undoes each of these.
		GameplayController.instance.ShowWaypoints(true);
		Assert.False(p.GetComponent<CharacterMotor>().canControl);
		Assert.False(p.GetComponent<MouseLook>().enabled);
		Assert.True(p.immortal && Screen.showCursor && WaypointController.instance.waypointUI.activeSelf);
		GameplayController.instance.GoToPosition(new Vector3(5, 0, 5));
		// The player is expected to land 2 units above the target, so (5, 0, 5) becomes (5, 2, 5).
		Assert.Equal(new Vector3(5, 2, 5), p.transform.position);
		Assert.True(p.GetComponent<CharacterMotor>().canControl && p.GetComponent<MouseLook>().enabled);
		Assert.False(p.immortal || Screen.showCursor || WaypointController.instance.waypointUI.activeSelf);
		p.SetInCutscene(true);
		Assert.True(p.isInCutscene());
		p.SetInCutscene(false);
		Assert.False(p.isInCutscene());
	}

	[Fact]
	public void GrassCellsShowNearAndFade()
	{
		Play.Start();
		Play.Run(0.5f);
		Transform grass = Play.Find("Generated Grass").transform;
		// The ground yields 128 grass cells. Each cell mesh has four vertices per blade, so
		// maxBlades * 4 vertices.
		Assert.Equal(128, grass.childCount);
		GrassOnMesh settings = Play.Ground.GetComponent<GrassOnMesh>();
		Assert.All(Enumerable.Range(0, 128), i => Assert.Equal(settings.maxBlades * 4, grass.GetChild(i).GetComponent<MeshFilter>().mesh.vertices.Length));
		// Some cells are expected to be shown and some hidden, since cells near the player show
		// and far ones do not.
		Assert.Contains(Enumerable.Range(0, 128), i => grass.GetChild(i).gameObject.activeSelf);
		Assert.Contains(Enumerable.Range(0, 128), i => !grass.GetChild(i).gameObject.activeSelf);
		TriSlot under = Play.Ground.GetSlotArray()[Play.Ground.GetTri(Play.Player.gameObject)];
		Assert.True(under.grassCell.grassObj.activeSelf);
		// Killing the triangle under the player hides its grass cell within 0.1 s.
		under.ChangeToDead();
		Play.Run(0.1f);
		Assert.False(under.grassCell.grassObj.activeSelf);
		// The fade takes longer than 0.1 s, so alpha is still between 0.01 and 0.99, and it
		// finishes within 0.4 s at alpha 0.
		TerrainManager.instance.FadeShow(false, true);
		Play.Run(0.1f);
		Assert.InRange(settings.grassMaterial.color.a, 0.01f, 0.99f);
		Play.Run(0.3f);
		Assert.Equal(0, settings.grassMaterial.color.a);
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void CreatureWalksStopsWhenEatenAndWalksAgain()
	{
		Play.Start();
		Play.Run(3);
		Play.Run(0.3f, "w");
		Transform creature = Play.Find("Creature").transform;
		Play.Run(0.03f, "mousex=-3.65"); // from (0, -13.2) toward the creature at (-12, -4.7)
		Assert.Equal("Creature", Play.Player.selectedObject.name);
		float energy = Play.Player.energy;
		Play.Run(0.03f, "e");
		// Eating the creature is expected to add 0.3 energy, with a tolerance of 0.005.
		Assert.Equal(energy + 0.3f, Play.Player.energy, 0.005f);
		Vector3 eatenAt = creature.position;
		Play.Run(1);
		// Once eaten, the creature stays where it was and its linked triangle is dead.
		Assert.Equal(eatenAt, creature.position);
		Assert.True(creature.GetComponent<Link>().linkedTriSlot.isDead());
		Play.Player.GoToPreviousCheckpoint();
		Assert.False(creature.GetComponent<Link>().linkedTriSlot.isDead());
		Play.Run(1);
		// After the checkpoint revives its triangle, the creature walks again, about 1 unit along
		// z in 1 s, within 0.2.
		Assert.Equal(eatenAt.z + 1, creature.position.z, 0.2f);
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void PillarMovesLightsAndBeams()
	{
		Play.Start();
		GameObject go = new GameObject("Pillar");
		// The object stays inactive while it is assembled and is switched on only after moveSpeed
		// and both buttons are set, so whatever runs on activation finds them in place.
		go.SetActive(false);
		go.transform.position = new Vector3(60, 0, 0);
		go.AddComponent<MeshRenderer>().material = new Material();
		go.GetComponent<MeshRenderer>().bounds = new Bounds(go.transform.position, new Vector3(2, 4, 2));
		Selectable selectable = go.AddComponent<Selectable>();
		GameObject trail = new GameObject("Beam");
		trail.transform.SetParent(go.transform, false);
		trail.AddComponent<TrailRenderer>();
		Pillar pillar = go.AddComponent<Pillar>();
		pillar.moveSpeed = 2;
		pillar.button = Lit("Button", go);
		pillar.secondButton = Lit("Second", go);
		go.SetActive(true);
		Light light = pillar.button.GetComponentInChildren<Light>(), extra = pillar.secondButton.GetComponentInChildren<Light>();
		// The button light starts at intensity 0.
		Assert.Equal(0, light.intensity);

		pillar.StartMoveUp(1);
		Play.Run(1.5f);
		// With moveSpeed 2, StartMoveUp(1) is expected to reach y of about 4 within 1.5 s.
		// StartMoveDown(4) then brings it to about 2 within 2 s.
		Assert.Equal(4, go.transform.position.y, 0.2f);
		pillar.StartMoveDown(4);
		Play.Run(2);
		Assert.Equal(2, go.transform.position.y, 0.2f);

		selectable.selected = true;
		Play.Run(0.2f);
		// Selecting the pillar brightens the button light above 2 within 0.2 s, and deselecting
		// dims it below 2.
		Assert.True(light.intensity > 2);
		selectable.selected = false;
		Play.Run(0.2f);
		Assert.True(light.intensity < 2);
		pillar.TurnExtraLight(true);
		Play.Run(0.2f);
		Assert.True(extra.intensity > 2);
		pillar.setLightRange(7);
		pillar.setLightIntensity(1);
		Assert.Equal(7, light.range);
		// setLightIntensity(1) is expected to leave intensity at 3. Range is set directly to 7.
		Assert.Equal(3, light.intensity);

		// The beam target is 30 units ahead in z and the second argument is 0.5. After 0.1 s the
		// trail is already more than 5 units out.
		pillar.makeBeam(go.transform.position + new Vector3(0, 0, 30), 0.5f);
		Play.Run(0.1f);
		Assert.True(trail.transform.position.z > 5);
		Play.Run(0.4f); // out 30, back 30, out again
		Assert.InRange(trail.transform.position.z, 5, 25);
		pillar.destroyBeam();
		// Destroying the beam only disables the trail renderer. The Beam object stays a child of
		// the pillar.
		Assert.False(trail.GetComponent<TrailRenderer>().enabled);
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void StoneAndTerrainCalls()
	{
		Play.Start();
		GameObject stone = Play.Find("Stone");
		IntroStone intro = stone.GetComponent<IntroStone>();
		intro.MoveStone();
		Play.Run(5.2f);
		// MoveStone raises the stone to y of about 18 within 5.2 s.
		Assert.Equal(18, stone.transform.position.y, 0.3f);
		intro.SplitStone();
		Play.Run(5.2f);
		// Splitting moves the halves 3 units apart in x and hides the whole stone's renderer.
		// SplitStone(true) brings the halves back together and shows the stone again.
		Assert.Equal(3, intro.splitRight.transform.position.x - intro.splitLeft.transform.position.x, 0.2f);
		Assert.False(stone.GetComponent<Renderer>().enabled);
		intro.SplitStone(true);
		Play.Run(5.2f);
		Assert.Equal(0, intro.splitRight.transform.position.x - intro.splitLeft.transform.position.x, 0.2f);
		Assert.True(stone.GetComponent<Renderer>().enabled);
		intro.SplitStone();
		Play.Run(5.2f);
		Assert.Equal(3, intro.splitRight.transform.position.x - intro.splitLeft.transform.position.x, 0.2f);
		// ShowSplitOnly takes effect at once, with no frames run, hiding the whole stone and
		// activating both halves.
		intro.ShowSplitOnly();
		Assert.False(stone.GetComponent<Renderer>().enabled);
		Assert.True(intro.splitLeft.activeSelf && intro.splitRight.activeSelf);

		Play.Ground.ChangeSlotToDead(9);
		MeshProgressData[] progress = TerrainManager.instance.GetMeshProgress();
		// Progress lists one entry per mesh, and the first one holds slot 9 as its only dead slot.
		Assert.Equal(9, Assert.Single(progress[0].getDeadSlots()).index);
		// Loading a progress entry with no dead slots revives every triangle, and loading the
		// saved progress kills slot 9 again.
		TerrainManager.instance.LoadMeshProgress(new[] { new MeshProgressData(0) });
		Assert.Equal(0, Play.DeadSlots);
		TerrainManager.instance.LoadMeshProgress(progress);
		Assert.True(Play.Ground.IsTriDead(9));

		Assert.True(TerrainManager.instance.HasPlayer());
		Play.Player.transform.position = new Vector3(100, 1, 0);
		// At (100, 1, 0) the player is off the ground, so the terrain no longer reports having the
		// player.
		Assert.False(TerrainManager.instance.HasPlayer());
		GameObject pillar = Play.Find("Pillar1");
		TerrainManager.instance.Show(false);
		Assert.False(TerrainManager.instance.flowerParent.activeSelf || pillar.activeSelf);
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void TextOverlayCallsBackAfterLastLine()
	{
		Play.Start();
		TextOverlay text = TextOverlay.instance;
		bool done = false;
		text.PlayText(new[] { "one", "two" }, () => done = true);
		// After 3 s the second line is showing, but the callback has not run yet. It runs within a
		// further 2.5 s, once the text has faded to alpha 0.
		Play.Run(3);
		Assert.Equal("two", text.textComponent.text);
		Assert.False(done);
		Play.Run(2.5f);
		Assert.True(done);
		Assert.Equal(0, text.textComponent.color.a);
		// A hint is shown at full alpha and hidden at alpha 0, with no frames needed in between.
		text.ShowHint(true, "hint");
		Assert.Equal("hint", text.hintTextComponent.text);
		Assert.Equal(1, text.hintTextComponent.color.a);
		text.ShowHint(false);
		Assert.Equal(0, text.hintTextComponent.color.a);
		text.SetText("set");
		Assert.Equal("set", text.textComponent.text);
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void MetadataBuildsSlotsAndSavesXml()
	{
		string data = Play.Start();
		// Only slots 3 and 0 are described, with slot 3 having neighbours 0 and 6, so every other
		// index in the slot array stays null.
		List<TriSlotData> list = new List<TriSlotData> { new TriSlotData(3, new List<int> { 0, 6 }, new State()), new TriSlotData(0, new List<int> { 3 }, new State()) };
		GameObject copy = new GameObject("Ground copy");
		copy.AddComponent<MeshFilter>().mesh = Play.Ground.GetComponent<MeshFilter>().mesh;
		MeshUtil ground = copy.AddComponent<MeshUtil>();
		ground.InitializeFromMetadata(list);
		TriSlot[] slots = ground.GetSlotArray();
		Assert.Equal(2, slots.Count(s => s != null));
		Assert.Equal(new[] { 0, 6 }, slots[3].neighbors);
		// The midpoint of slot 3 is expected at x = -15 - 5/3, about -16.67, and z = -20 + 5/3,
		// about -18.33.
		Assert.Equal(-15f - 5f / 3, slots[3].midpoint.x, 0.01f);
		Assert.Equal(-20f + 5f / 3, slots[3].midpoint.z, 0.01f);
		ground.ChangeSlotToDead(3);
		Assert.Equal(3, Assert.Single(ground.GetProgressData().getDeadSlots()).index);
		TriSlotContainer container = new TriSlotContainer();
		container.Meshes.Add(new MeshData(list));
		string path = Path.Combine(data, "trislots.xml");
		container.Save(path);
		using (FileStream f = File.OpenRead(path))
		{
			// The file is read back with a plain XmlSerializer, and slot order (3 then 0) and the
			// neighbour lists are kept.
			TriSlotContainer read = (TriSlotContainer)new XmlSerializer(typeof(TriSlotContainer)).Deserialize(f);
			Assert.Equal(new[] { 3, 0 }, read.Meshes[0].TriSlots.Select(s => s.index));
			Assert.Equal(new[] { 0, 6 }, read.Meshes[0].TriSlots[0].neighbors);
		}
	}

	[Fact]
	public void SaveFileRoundTripsAndMissingIsEmpty()
	{
		// A fresh temporary file name keeps parallel runs apart. The file is deleted before the
		// second Load.
		string path = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".xml");
		SaveDataContainer saved = new SaveDataContainer { won = 1 };
		saved.deathPoints.Add(new DeathPoint(new Vector3(1, 2, 3), new Vector3(4, 5, 6), new Vector3(0, 90, 0)));
		saved.Save(path);
		SaveDataContainer loaded = SaveDataContainer.Load(path);
		File.Delete(path);
		Assert.Equal(1, loaded.won);
		DeathPoint d = Assert.Single(loaded.deathPoints);
		Assert.Equal(new[] { new Vector3(1, 2, 3), new Vector3(4, 5, 6), new Vector3(0, 90, 0) }, new[] { d.point, d.shiftPoint, d.rotation });
		// Loading a path that does not exist gives an empty container with won at 0 instead of
		// throwing.
		SaveDataContainer missing = SaveDataContainer.Load(path);
		Assert.Empty(missing.deathPoints);
		Assert.Equal(0, missing.won);
	}

	[Fact]
	public void NeighboursShareEdgesAndDetectTriGivesSlotIndex()
	{
		Play.Start();
		MeshUtil ground = Play.Ground;
		TriSlot[] slots = ground.GetSlotArray();
		// An inner triangle such as 162 shares all three edges, while triangle 0 has only two
		// neighbours. The check that follows requires every neighbour link to be mutual.
		Assert.Equal(3, slots[162].neighbors.Count);
		Assert.Equal(2, slots[0].neighbors.Count);
		Assert.All(slots.Where(s => s != null), s => Assert.All(s.neighbors, n => Assert.Contains(s.index, slots[n].neighbors)));
		// A ray cast down from 5 above a midpoint finds that slot. A ray that misses the mesh
		// gives -1.
		Assert.Equal(162, ground.DetectTri(slots[162].midpoint + Vector3.up * 5, Vector3.down));
		Assert.Equal(-1, ground.DetectTri(new Vector3(100, 5, 100), Vector3.down));
		// The solid block under the player is hit by the ray first, and since it is not the
		// ground, GetTri still gives -1. Over empty space at z = 200 nothing is hit and GetTri
		// also gives -1.
		Box("Untagged", new Vector3(100, 0, 100)).GetComponent<BoxCollider>().isTrigger = false;
		Play.Player.transform.position = new Vector3(100, 5, 100);
		Assert.Equal(-1, ground.GetTri(Play.Player.gameObject));
		PlayerMeshData d = new PlayerMeshData();
		ground.UpdatePlayerMeshData(ref d);
		Assert.Equal(-1, d.currentTri);
		Play.Player.transform.position = new Vector3(100, 5, 200);
		Assert.Equal(-1, ground.GetTri(Play.Player.gameObject));
	}

	[Fact]
	public void DeathCreepsOnlyKillRangeSteps()
	{
		Play.Start();
		TriSlot[] slots = Play.Ground.GetSlotArray();
		// The expected set grows by two rounds of neighbours from 324, and 300 is never spread
		// from. So slot 324, with range 2, should kill only triangles up to two steps away, and
		// slot 300 should stay alone.
		HashSet<int> expected = new HashSet<int> { 324, 300 };
		for (int step = 0; step < 2; step++)
			foreach (int i in expected.ToArray()) if (i != 300) expected.UnionWith(slots[i].neighbors);
		slots[324].range = 2;
		Play.Ground.ChangeSlotToDead(324);
		Play.Ground.ChangeSlotToDead(300);
		Play.Run(3);
		Assert.Equal(expected.OrderBy(i => i), slots.Where(s => s != null && s.isDead()).Select(s => s.index));
	}

	[Fact]
	public void LinkKillsItsTriangleAndDeadTriangleKillsEdible()
	{
		Play.Start();
		Link first = Play.Find("Flower1").GetComponent<Link>(), second = Play.Find("Flower2").GetComponent<Link>();
		// When Flower1's edible dies, its linked triangle dies with range 2. When Flower2's
		// triangle dies, Flower2's edible dies.
		first.GetComponent<Edible>().Die();
		Play.Run(0.1f);
		Assert.True(first.linkedTriSlot.isDead());
		Assert.Equal(2, first.linkedTriSlot.range);
		second.linkedTriSlot.ChangeToDead();
		Play.Run(0.1f);
		Assert.False(second.GetComponent<Edible>().alive);
	}

	[Fact]
	public void DeathSavesAddPointsAndWinKeepsThem()
	{
		string data = Play.Start();
		SaveController.instance.SaveData(Vector3.one, Vector3.zero, Vector3.zero, false);
		SaveController.instance.SaveData(Vector3.up, Vector3.zero, Vector3.zero, false);
		// The winning save sets won without adding a point, so only the two death points remain,
		// in the order they were saved.
		SaveController.instance.SaveData(Vector3.zero, Vector3.zero, Vector3.zero, true);
		SaveDataContainer saved = SaveDataContainer.Load(Path.Combine(data, "save.xml"));
		Assert.Equal(1, saved.won);
		Assert.Equal(new[] { Vector3.one, Vector3.up }, saved.deathPoints.Select(d => d.point));
	}

	[Fact]
	public void GrassCellLaysOutBladesPerType()
	{
		GrassCell cell = new GrassCell { grasses = new[] { new GrassOnMesh.HeightMapGrassParam(), new GrassOnMesh.HeightMapGrassParam() }, grassTypeCount = 2, controlColor = new Vector4(1, 0.5f, 0, 0), m_InvMaxWidth = 1, m_InvMaxHeight = 1, m_InvMaxWaveAmount = 1 };
		cell.srcTriVerts = new[] { Vector3.zero, new Vector3(0, 0, 5), new Vector3(5, 0, 5) };
		// There are two grass types and 16 blades with four vertices each, giving 64 vertices.
		// Each blade uses six indices in the pattern 0, 1, 2, 2, 1, 3, giving 96.
		GrassMeshProps props = cell.InitializeGrassMeshParams(1, 1, 16);
		Assert.Equal(64, props.bladeVerts.Length);
		Assert.Equal(new[] { 0, 1, 2, 2, 1, 3, 4, 5, 6, 6, 5, 7 }, props.bladeTris.Take(12));
		Assert.Equal(96, props.bladeTris.Length);
		// The first UV of blades 7 and 8 has x of 0.5, and blade 11 has x of 1.
		Assert.Equal(0.5f, props.bladeUvs[7 * 4].x);
		Assert.Equal(0.5f, props.bladeUvs[8 * 4].x);
		Assert.Equal(1, props.bladeUvs[11 * 4].x);
		Assert.NotEqual(props.bladeVerts[0], props.bladeVerts[11 * 4]);
		// Only the first 12 of the 16 blades are laid out. Every vertex of blades 12 to 15 equals
		// the first vertex of blade 0.
		Assert.All(props.bladeVerts.Skip(12 * 4), v => Assert.Equal(props.bladeVerts[0], v));
	}
}
