// The host's part: the game's scene, built in code as the scene file would hold it, of plain boxes (art is blank).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Assembles the whole scene from bare GameObjects and AddComponent calls, then wires the
/// components together by setting their public fields directly after adding them. Build is the
/// method Program.Main registers with Host under Level.
/// </summary>
public static class Scene
{
	/// <summary>The level that GameplayController loads again after a win or a death.</summary>
	public const string Level = "ymana-small";

	public static void Build()
	{
		GameObject game = new GameObject("Game");
		GameplayController gameplay = game.AddComponent<GameplayController>();
		game.AddComponent<CoroutineHelper>();
		game.AddComponent<Util>();
		game.AddComponent<SaveController>();
		game.AddComponent<CheckpointManager>();
		gameplay.gameMenu = game.AddComponent<GameMenu>();
		// Gets a new Material so that DisplayController's vignetting setters, which call SetFloat
		// on this material, have one to write to.
		game.AddComponent<DisplayController>().vignettingMaterial = new Material();

		AudioSwitcher audio = game.AddComponent<AudioSwitcher>();
		audio.ambientSound = game.AddComponent<AudioSource>();
		audio.textSound = game.AddComponent<AudioSource>();
		// Two sources in each array, to match PlayFootstep's index of 0 or 1.
		audio.footsteps = new[] { game.AddComponent<AudioSource>(), game.AddComponent<AudioSource>() };
		audio.soilFootsteps = new[] { game.AddComponent<AudioSource>(), game.AddComponent<AudioSource>() };
		audio.lowPassFilter = game.AddComponent<AudioLowPassFilter>();

		GameObject sandstorm = new GameObject("Sandstorm");
		// This 50 is set before the EffectsController is added; EffectsController takes its full
		// sandstorm rate from the particle system's rate.
		sandstorm.AddComponent<ParticleSystem>().emissionRate = 50;
		game.AddComponent<EffectsController>().sandstorm = sandstorm.GetComponent<ParticleSystem>();

		GameObject waypointUI = new GameObject("WaypointUI");
		waypointUI.SetActive(false);
		game.AddComponent<WaypointController>().waypointUI = waypointUI;

		GameObject player = new GameObject("Player");
		// Starts 2 units short of the checkpoint trigger at z = -13, so walking forward (+z)
		// crosses it almost at once.
		player.transform.position = new Vector3(0, 1, -15);
		PlayerScript playerScript = player.AddComponent<PlayerScript>();
		playerScript.baseEnergyLoss = 0.02f;
		player.AddComponent<CharacterMotor>();
		player.AddComponent<CharacterController>();
		player.AddComponent<MouseLook>();
		GameObject head = Child("Head", player, new Vector3(0, 0.6f, 0));
		// Starts at the same local offset as Head; HeadFollow moves the camera onto the head only
		// while translate is set.
		GameObject eye = Child("Main Camera", player, new Vector3(0, 0.6f, 0));
		// Unity's Camera.main looks up cameras by this tag.
		eye.tag = "MainCamera";
		eye.AddComponent<Camera>();
		eye.AddComponent<HeadFollow>().head = head.transform;
		gameplay.player = player;
		gameplay.playerAnimator = player.AddComponent<Animator>();
		GameObject cut = new GameObject("CutCamera");
		cut.transform.position = new Vector3(0, 12, -25);
		cut.transform.rotation = Quaternion.Euler(30, 0, 0);
		gameplay.cutCamera = cut.AddComponent<Camera>();
		// Disabled so only the player's eye camera renders at the start; the cut camera sits 12 up
		// and 10 behind the player's start, pitched 30 degrees down.
		gameplay.cutCamera.enabled = false;
		// Has no Camera component, only a transform at (0, 4, -12).
		gameplay.ymanaCamera = new GameObject("EndCamera");
		gameplay.ymanaCamera.transform.position = new Vector3(0, 4, -12);
		gameplay.cameraDampTime = 2;

		GameObject terrain = new GameObject("Terrain");
		TerrainManager terrainManager = terrain.AddComponent<TerrainManager>();
		terrainManager.grounds = new List<GameObject>();
		terrainManager.player = player;
		terrainManager.enableGrass = true;
		// Starts disabled so its Start, which builds one grass object for each ground triangle,
		// waits for TerrainManager to turn it on; enableGrass above asks for that.
		terrain.AddComponent<GrassOnMeshManager>().enabled = false;
		GameObject ground = Child("Ground", terrain, Vector3.zero);
		ground.AddComponent<Ground>();
		// 8 by 8 cells of 5 units each span -20..20 in x and z, the same 40-unit width as the
		// checkpoint trigger.
		ground.AddComponent<MeshFilter>().mesh = Grid(40, 8);
		// The collider shares the rendered mesh, so downward raycasts such as Ground.hasPlayer and
		// Util.PhysicsPlaceObject hit the visible surface.
		ground.AddComponent<MeshCollider>().sharedMesh = ground.GetComponent<MeshFilter>().mesh;
		ground.AddComponent<MeshRenderer>().material = new Material();
		Material grass = new Material();
		grass.SetColor("_HealthyColor", new Color(0.4f, 0.7f, 0.2f));
		ground.AddComponent<GrassOnMesh>().grassMaterial = grass;

		// Centre y of 3 with a height of 6 puts the stone's base on the ground at y = 0.
		GameObject stone = Box("Stone", new Vector3(0, 3, -5), new Vector3(2, 6, 2), null);
		stone.tag = "introTrigger";
		stone.GetComponent<Selectable>().selectable = true;
		stone.AddComponent<AudioSource>();
		IntroStone introStone = stone.AddComponent<IntroStone>();
		introStone.splitLeft = Half("SplitLeft", stone, -1.5f);
		introStone.splitRight = Half("SplitRight", stone, 1.5f);
		// The stone is 2 deep, so its front face is at local z -1; the buttons sit 0.1 in front of
		// it, on the side facing the player's start.
		introStone.button = Button("Button", stone, new Vector3(0, 0, -1.1f));
		introStone.secondButton = Button("SecondButton", stone, new Vector3(0, 1, -1.1f));
		Pillar stonePillar = stone.AddComponent<Pillar>();
		stonePillar.moveSpeed = 2;
		// The stone's Pillar shares IntroStone's two buttons rather than having its own.
		stonePillar.button = introStone.button;
		stonePillar.secondButton = introStone.secondButton;
		gameplay.ymanaPillar = stone;

		// Parented to the stone, but Box sets the world position after parenting, so it still
		// stands at (0, 1, -5).
		GameObject special = Box("SpecialFlower", new Vector3(0, 1, -5), new Vector3(0.6f, 2, 0.6f), stone);
		special.AddComponent<Edible>().special = true;
		// Box leaves the stone's scale at 1 and its rotation unchanged, so this joint lands at
		// world (0, 2, -7).
		gameplay.ymanaParentJoint = Child("FlowerJoint", special, new Vector3(0, 1, -2));
		special.SetActive(false);
		gameplay.ymanaFlower = special;

		// At y = -2 with a height of 4, each pillar's top is flush with the ground at y = 0.
		gameplay.mcGuffins = new[] { Mcguffin("Pillar1", -6), Mcguffin("Pillar2", 6) };
		// Follows the array's length, so adding a pillar to mcGuffins needs no other change.
		gameplay.numberOfMcguffins = gameplay.mcGuffins.Length;

		GameObject flowers = new GameObject("Flowers");
		terrainManager.flowerParent = flowers;
		Flower("Flower1", new Vector3(-3, 1, -10), flowers);
		Flower("Flower2", new Vector3(3, 1, -10), flowers);
		// Built with no parent, so unlike Flower1 and Flower2 it is not under the flowers object
		// given to TerrainManager.
		GameObject creature = Flower("Creature", new Vector3(-12, 1, -8), null);
		creature.AddComponent<NavMeshAgent>().speed = 1;
		creature.AddComponent<MovingNpc>().target = new GameObject("CreatureTarget").transform;
		// The target is 18 units ahead along z from the creature's start.
		creature.GetComponent<MovingNpc>().target.position = new Vector3(-12, 1, 10);

		GameObject checkpoint = new GameObject("Checkpoint");
		checkpoint.tag = "checkpoint";
		checkpoint.transform.position = new Vector3(0, 2, -13);
		BoxCollider checkpointBox = checkpoint.AddComponent<BoxCollider>();
		checkpointBox.size = new Vector3(40, 4, 1);
		// A trigger 40 wide, 4 high and 1 deep spans z -13.5..-12.5 across the whole ground.
		checkpointBox.isTrigger = true;

		gameplay.deathFlower = Host.Prefab(Box("DeathFlower", Vector3.zero, new Vector3(0.6f, 2, 0.6f), null));
		// Gives the same 0.3 energy as an ordinary flower from Flower.
		gameplay.deathFlower.AddComponent<Edible>().energy = 0.3f;
		gameplay.graveStone = Host.Prefab(Box("Grave", Vector3.zero, new Vector3(1, 1.5f, 0.3f), null));

		gameplay.introLines = new[] { "The sand remembers you.", "Press the stone again, someday." };
		gameplay.instructionsLines = new[] { "Eat to live. What you eat dies.", "Find the pillars." };
		gameplay.flowerHintLines = new[] { "You are fading. Eat a flower." };
		gameplay.endingLines = new[] { "The last pillar sinks.", "The stone opens." };
		gameplay.endingLines2 = new[] { "The flower grows.", "The desert breathes." };

		GameObject overlay = new GameObject("TextOverlay");
		TextOverlay text = overlay.AddComponent<TextOverlay>();
		text.textFadeTime = 0.5f;
		text.textHoldTime = 1;
		text.player = player;
		text.textObject = Child("Text", overlay, Vector3.zero);
		text.textComponent = text.textObject.AddComponent<Text>();
		// Program.Shown prints these texts only while their colour's alpha is above 0.
		text.hintTextComponent = Child("Hint", overlay, Vector3.zero).AddComponent<Text>();
		text.backgroundObject = Child("Background", overlay, Vector3.zero);
	}

	static GameObject Child(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		// With worldPositionStays false the child takes its parent's frame, and the next line sets
		// its position within it.
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>A selectable box; flowers and creatures are boxes with an Edible.</summary>
	static GameObject Box(string name, Vector3 position, Vector3 size, GameObject parent)
	{
		GameObject go = new GameObject(name);
		// Parent is optional; position is assigned afterwards as a world position, whatever the
		// parent.
		if (parent) go.transform.SetParent(parent.transform, false);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		go.AddComponent<MeshRenderer>().material = new Material();
		// These bounds are centred on the position and have the collider's size.
		go.GetComponent<MeshRenderer>().bounds = new Bounds(position, size);
		// Callers that want the box pickable set selectable to true; DeathFlower, Grave and
		// SpecialFlower are not set so here.
		go.AddComponent<Selectable>();
		return go;
	}

	static GameObject Flower(string name, Vector3 position, GameObject parent)
	{
		// A height of twice y puts the box's base at y = 0: y = 1 gives a 2-unit flower standing
		// on the ground.
		GameObject flower = Box(name, position, new Vector3(0.6f, position.y * 2, 0.6f), parent);
		flower.AddComponent<Edible>().energy = 0.3f;
		flower.GetComponent<Selectable>().selectable = true;
		flower.AddComponent<Link>().killRange = 2;
		return flower;
	}

	static GameObject Mcguffin(string name, float x)
	{
		GameObject pillar = Box(name, new Vector3(x, -2, -5), new Vector3(2, 4, 2), null);
		pillar.tag = "mcguffin";
		pillar.GetComponent<Selectable>().selectable = true;
		pillar.AddComponent<AudioSource>();
		pillar.AddComponent<Pillar>().moveSpeed = 2;
		// The pillar is 4 high, so local y 1.5 is just under its top at 2, on the front face at z
		// -1.
		pillar.GetComponent<Pillar>().button = Button("Button", pillar, new Vector3(0, 1.5f, -1.1f));
		return pillar;
	}

	static GameObject Button(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject button = Child(name, parent, localPosition);
		button.AddComponent<MeshRenderer>().material = new Material();
		button.AddComponent<AudioSource>();
		Child("Light", button, Vector3.zero).AddComponent<Light>();
		return button;
	}

	static GameObject Half(string name, GameObject stone, float x)
	{
		GameObject half = Child(name, stone, new Vector3(x, 0, 0));
		// Emission rate 0: the dust emits no particles to begin with.
		Child("Dust", half, Vector3.zero).AddComponent<ParticleSystem>().emissionRate = 0;
		half.SetActive(false);
		return half;
	}

	/// <summary>A flat size x size square at y = 0 centred on the origin, cells x cells squares of two triangles.</summary>
	static Mesh Grid(float size, int cells)
	{
		Mesh mesh = new Mesh();
		// (cells + 1) squared corner points: 81 for 8 cells.
		Vector3[] vertices = new Vector3[(cells + 1) * (cells + 1)];
		Vector2[] uv = new Vector2[vertices.Length];
		for (int z = 0; z <= cells; z++)
			for (int x = 0; x <= cells; x++)
			{
				// For size 40 and 8 cells, x = 0 gives -20, x = 8 gives 20, in steps of 5.
				vertices[z * (cells + 1) + x] = new Vector3(x * size / cells - size / 2, 0, z * size / cells - size / 2);
				uv[z * (cells + 1) + x] = new Vector2((float)x / cells, (float)z / cells);
			}
		List<int> triangles = new List<int>();
		for (int z = 0; z < cells; z++)
			for (int x = 0; x < cells; x++)
			{
				// Index of the cell's lower-left vertex; + cells + 1 is the vertex one row up. For
				// cells 8, the cell at x 0, z 0 gives the triangles (0, 9, 10) and (0, 10, 1).
				int corner = z * (cells + 1) + x;
				// Corner, up, up-right runs clockwise seen from above, which Unity treats as the
				// front face, so the surface faces +y.
				triangles.AddRange(new[] { corner, corner + cells + 1, corner + cells + 2 });
				triangles.AddRange(new[] { corner, corner + cells + 2, corner + 1 });
			}
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles.ToArray();
		// With the winding above, the recalculated normals point up.
		mesh.RecalculateNormals();
		return mesh;
	}
}
