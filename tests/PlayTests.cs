/*
 * Drives the example scene through scripted input and checks how the game responds. It covers
 * footsteps by ground type, flower selection and hints, the stone starting Main, energy drain with
 * its effects, eating, pillars, winning and dying. Each test calls Play.Start before it reads any
 * scene object. It then alternates Play.Run calls, each given a duration and optionally an input
 * such as a key or a mouse axis, with assertions on singletons like GameplayController.instance.
 * Every check depends on the seconds that earlier runs have used up, so changing one duration can
 * move a check to the wrong side of its event. Each test ends by requiring Host.exceptionCount to
 * be zero.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game played through the example scene, then the energy states it rests on.</summary>
public class PlayTests
{
	/// <summary>
	/// Read on every access rather than cached, so it never keeps an instance from before a
	/// Play.Start or a reload.
	/// </summary>
	static GameplayController Game { get { return GameplayController.instance; } }
	/// <summary>
	/// True when any source in the array is playing; an empty array gives false.
	/// </summary>
	static bool Playing(AudioSource[] sources) { return sources.Any(a => a.isPlaying); }
	/// <summary>
	/// Compares only x and z, within 0.01, so the player's height is ignored.
	/// </summary>
	static void At(float x, float z) { Assert.Equal(x, Play.Player.transform.position.x, 0.01f); Assert.Equal(z, Play.Player.transform.position.z, 0.01f); }
	/// <summary>
	/// Reads the renderer's material colour, which is how the highlight on selected objects is
	/// observed.
	/// </summary>
	static Color Colour(string name) { return Play.Find(name).GetComponent<Renderer>().material.color; }

	/// <summary>From the start: both pillars collected, the ending lines played and the stone split.</summary>
	static void ToOutroAlive()
	{
		// Play.Start must already have run. The moves and presses match
		// CollectingThePillarsOpensTheStone, and the last eight seconds cover the ending lines: 1
		// + 3.5 + 3.5 seconds until the stage is OutroAlive.
		Play.ToMain();
		Play.Run(1, "a");
		Play.Run(0.03f, "e");
		Play.Run(2, "d");
		Play.Run(0.03f, "e");
		Play.Run(8);
	}

	[Fact]
	public void WalkAndLookPlaysFootstepsOfTheGround()
	{
		Play.Start();
		AudioSwitcher audio = AudioSwitcher.instance;
		// The first three seconds let the fade-in finish and control return before any input is
		// given.
		Play.Run(3);
		Play.Run(1, "w");
		// Before Main, walking plays the plain footsteps, not the soil ones.
		At(0, -9);
		Assert.True(Playing(audio.footsteps));
		Assert.False(Playing(audio.soilFootsteps));
		// A short run with no key held stops the steps again.
		Play.Run(0.1f);
		Assert.False(Playing(audio.footsteps));
		// Setting the stage directly skips the stone sequence, so the soil footsteps that follow
		// are heard in Main.
		Game.gameStage = GameplayController.GameStage.Main;
		Play.Run(0.5f, "a");
		At(-3, -9);
		Assert.True(Playing(audio.soilFootsteps));
		Assert.False(Playing(audio.footsteps));
		Play.Run(0.1f);
		// Killing every non-null slot turns the soil dead, so the next walk plays the plain
		// footsteps again.
		foreach (TriSlot slot in Play.Ground.GetSlotArray()) if (slot != null) slot.ChangeToDead();
		// The mouse turn comes first, so the forward walk after it ends at (-3, -12).
		Play.Run(0.03f, "mousex=12");
		Play.Run(0.5f, "w");
		At(-3, -12);
		Assert.True(Playing(audio.footsteps));
		Assert.False(Playing(audio.soilFootsteps));
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void LookingAtAFlowerSelectsItAndHintsBeforeTheFirstMeal()
	{
		Play.Start();
		// A black highlight is easy to tell apart from the flower's own colour, which is captured
		// next.
		Play.Find("Flower1").GetComponent<Selectable>().highlightColor = Color.black;
		Color before = Colour("Flower1");
		Play.Run(3);
		Play.Run(0.5f, "a");
		Assert.Equal("Flower1", Play.Player.selectedObject.name);
		Assert.Equal(Color.black, Colour("Flower1"));
		Assert.Equal("E or click", TextOverlay.instance.hintTextComponent.text);
		Assert.Equal(1, TextOverlay.instance.hintTextComponent.color.a);
		// Turning away clears the selection, restores the original colour and makes the hint
		// transparent.
		Play.Run(0.03f, "mousex=4");
		Assert.Null(Play.Player.selectedObject);
		Assert.Equal(before, Colour("Flower1"));
		Assert.Equal(0, TextOverlay.instance.hintTextComponent.color.a);
		// After the first meal: Flower2 is selected but gives no hint.
		Play.Run(0.03f, "mousex=-4");
		Play.Run(0.03f, "e");
		Play.Run(1, "d");
		Assert.Equal("Flower2", Play.Player.selectedObject.name);
		Assert.Equal(0, TextOverlay.instance.hintTextComponent.color.a);
		// With a save: no hint either.
		Play.Start();
		SaveController.instance.SaveData(Vector3.zero, Vector3.zero, Vector3.zero, false);
		Play.Run(3);
		Play.Run(0.5f, "a");
		Assert.Equal("Flower1", Play.Player.selectedObject.name);
		Assert.Equal(0, TextOverlay.instance.hintTextComponent.color.a);
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void PressingTheStoneStartsMain()
	{
		Play.Start();
		Play.Run(3);
		Play.Run(1, "w");
		// Pressing e at the stone plays the button's sound and switches to Main at once.
		Play.Run(0.03f, "e");
		Assert.True(Play.Find("Stone").GetComponent<Pillar>().button.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(GameplayController.GameStage.Main, Game.gameStage);
		Play.Run(1);
		// The intro lines appear after one second and then three seconds later.
		Assert.Equal(Game.introLines[0], TextOverlay.instance.textComponent.text);
		Play.Run(3);
		Assert.Equal(Game.introLines[1], TextOverlay.instance.textComponent.text);
		Play.Run(8);
		// Eight seconds on, Pillar1 is near height 2 and the player is frozen and immortal; ten
		// seconds after that, control returns and the stone is no longer selectable.
		Assert.Equal(2, Play.Find("Pillar1").transform.position.y, 0.1f);
		Assert.False(Play.Player.GetComponent<CharacterMotor>().canControl);
		Assert.True(Play.Player.immortal);
		Play.Run(10);
		Assert.True(Play.Player.GetComponent<CharacterMotor>().canControl);
		Assert.False(Play.Player.immortal);
		Assert.False(Play.Find("Stone").GetComponent<Selectable>().selectable);
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void EnergyDrainsAndTheViewAndSoundFollow()
	{
		Play.Start();
		Play.Run(3);
		float energy = Play.Player.energy;
		Play.Run(1);
		// One second costs 0.02 energy.
		Assert.Equal(energy - 0.02f, Play.Player.energy, 0.0005f);
		// Vignetting is 1 minus energy, and the cutoff is lerped from 500 to 22000 by energy. For
		// example, energy 0.75 gives vignetting 0.25 and a cutoff of 16625.
		Assert.Equal(1 - Play.Player.energy, DisplayController.instance.vignetting, 0.0001f);
		Assert.Equal(Mathf.Lerp(500, 22000, Play.Player.energy), AudioSwitcher.instance.lowPassFilter.cutoffFrequency, 1);
		// Low energy before Main gives no flower hint.
		Play.Player.energy = 0.3f;
		Play.Run(1);
		Assert.Equal(0, TextOverlay.instance.textComponent.color.a);
		Play.Player.energy = 1;
		Play.Run(1, "w");
		Play.Run(0.03f, "e");
		Play.Run(20);
		// In Main, energy 0.4 brings the first flower hint, which is not yet shown after two
		// seconds but is by three and a half; five seconds later it has faded out.
		Play.Player.energy = 0.4f;
		Play.Run(2);
		Assert.NotEqual(Game.flowerHintLines[0], TextOverlay.instance.textComponent.text);
		Play.Run(1.5f);
		Assert.Equal(Game.flowerHintLines[0], TextOverlay.instance.textComponent.text);
		Assert.True(TextOverlay.instance.textComponent.color.a > 0.9f);
		Play.Run(5);
		Assert.Equal(0, TextOverlay.instance.textComponent.color.a);
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void EatingAFlowerGivesEnergyAndKillsTheGround()
	{
		Play.Start();
		Play.ToMain();
		Play.Run(0.5f, "s");
		Play.Run(0.5f, "a");
		Edible flower1 = Play.Find("Flower1").GetComponent<Edible>();
		float energy = Play.Player.energy;
		// Eating adds 0.3 energy and marks the flower dead.
		Play.Run(0.03f, "e");
		Assert.Equal(energy + 0.3f, Play.Player.energy, 0.005f);
		Assert.False(flower1.alive);
		Play.Run(0.1f);
		// The linked slot dies a moment later, and within three seconds the death has spread to
		// more slots, killing Flower2 too.
		Assert.True(flower1.GetComponent<Link>().linkedTriSlot.isDead());
		Play.Run(3);
		Assert.True(Play.DeadSlots > 1);
		Assert.False(Play.Find("Flower2").GetComponent<Edible>().alive);
		Assert.Equal("Flower1", Play.Player.selectedObject.name);
		energy = Play.Player.energy;
		// Pressing e again on the dead Flower1, still selected, gives no energy.
		Play.Run(0.03f, "e");
		Assert.True(Play.Player.energy <= energy);
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void CollectingThePillarsOpensTheStone()
	{
		Play.Start();
		// A spawned grave stone is made selectable so the test can see that Main2 turns it off.
		GameObject grave = UnityEngine.Object.Instantiate(Game.graveStone) as GameObject;
		grave.GetComponent<Selectable>().selectable = true;
		Game.graveStones.Add(grave);
		Play.ToMain();
		Play.Run(1, "a");
		Assert.Equal("Pillar1", Play.Player.selectedObject.name);
		Play.Run(0.03f, "e");
		Play.Run(2, "d");
		// The first pillar sinks below -1.5, but the stage stays Main until the second pillar is
		// pressed.
		Assert.True(Play.Find("Pillar1").transform.position.y < -1.5f);
		Assert.Equal(GameplayController.GameStage.Main, Game.gameStage);
		Play.Run(0.03f, "e");
		Assert.Equal(GameplayController.GameStage.Main2, Game.gameStage);
		Assert.True(Play.Find("Stone").GetComponent<Selectable>().selectable);
		Assert.False(grave.GetComponent<Selectable>().selectable);
		Play.Run(1);
		// The ending lines come after one second and then three and a half seconds; another three
		// and a half seconds reach OutroAlive with the special flower active.
		Assert.Equal(Game.endingLines[0], TextOverlay.instance.textComponent.text);
		Play.Run(3.5f);
		Assert.Equal(Game.endingLines[1], TextOverlay.instance.textComponent.text);
		Play.Run(3.5f);
		Assert.Equal(GameplayController.GameStage.OutroAlive, Game.gameStage);
		Assert.True(Game.ymanaFlower.activeSelf);
		Assert.True(Game.ymanaFlower.GetComponent<Selectable>().selectable);
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void EatingTheSpecialFlowerWinsAndReloads()
	{
		// The returned folder is where save.xml is read after the win.
		string data = Play.Start();
		ToOutroAlive();
		GameObject stone = Play.Find("Stone");
		Play.Run(15);
		Play.Run(1, "a");
		Assert.Equal("SpecialFlower", Play.Player.selectedObject.name);
		Play.Run(0.03f, "e");
		Assert.Equal(GameplayController.GameStage.Epilogue, Game.gameStage);
		// After 21 seconds of Epilogue the save records won as 1, the stage is Intro again, and
		// Stone is a new object.
		Play.Run(21);
		Assert.Equal(1, SaveDataContainer.Load(Path.Combine(data, "save.xml")).won);
		Assert.Equal(GameplayController.GameStage.Intro, Game.gameStage);
		Assert.NotSame(stone, Play.Find("Stone"));
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void RunningOutOfEnergyLeavesAGraveAndReloads()
	{
		string data = Play.Start();
		Play.ToMain();
		GameObject player = Play.Player.gameObject;
		// A base loss of 0.5 empties energy within 2.5 seconds and moves the stage to OutroDead.
		Play.Player.baseEnergyLoss = 0.5f;
		Play.Run(2.5f);
		Assert.Equal(GameplayController.GameStage.OutroDead, Game.gameStage);
		Play.Run(3);
		Assert.True(DisplayController.instance.vignettingDarkness > 0.5f);
		Play.Run(2);
		GameObject flower = Play.Find("DeathFlower");
		GameObject grave = Play.Find("Grave");
		// The death flower is placed at lower z than the player and the grave lower still; the
		// flower is also edible.
		Assert.True(flower.transform.position.z < player.transform.position.z);
		Assert.True(grave.transform.position.z < flower.transform.position.z);
		Assert.Contains(flower.GetComponent<Edible>(), UnityEngine.Object.FindObjectsOfType<Edible>());
		Play.Run(6);
		// The save now holds exactly one death point, and the reloaded scene has a new player
		// object.
		Assert.Single(SaveDataContainer.Load(Path.Combine(data, "save.xml")).deathPoints);
		Assert.Equal(GameplayController.GameStage.Intro, Game.gameStage);
		Assert.NotSame(player, Play.Player.gameObject);
		Assert.Equal(0, Host.exceptionCount);
	}

	[Fact]
	public void EnergyStopsWhileImmortalOrInAPassiveMove()
	{
		Play.Start();
		Play.Run(3);
		Play.Player.immortal = true;
		float energy = Play.Player.energy;
		Play.Run(1);
		// While immortal, one second changes energy not at all.
		Assert.Equal(energy, Play.Player.energy);
		Play.Player.immortal = false;
		// A passive move holds energy in the Stopped state. Once it ends, the state returns to
		// Default, energy loss resumes and control is back.
		Play.Player.StartPassiveMove(Vector3.forward, 2);
		energy = Play.Player.energy;
		Play.Run(0.2f);
		Assert.Equal(energy, Play.Player.energy);
		Assert.Equal(PlayerScript.EnergyState.Stopped, Play.Player.energyState);
		Play.Run(1);
		Assert.Equal(PlayerScript.EnergyState.Default, Play.Player.energyState);
		Assert.True(Play.Player.energy < energy);
		Assert.True(Play.Player.GetComponent<CharacterMotor>().canControl);
		Assert.Equal(0, Host.exceptionCount);
	}
}
