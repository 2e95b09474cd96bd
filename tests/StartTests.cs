/*
 * Checks a fresh start: 128 ground slots, a flower linked to a slot, and a dark screen that clears
 * within 2.5 seconds. It also checks the movement hint, and that after walking the sandstorm is
 * off and the hint has faded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartInitializesTerrainAndFadesIn()
	{
		Play.Start();
		Assert.Equal(128, Play.Ground.GetSlotArray().Count(s => s != null));
		Assert.NotNull(Play.Find("Flower1").GetComponent<Link>().linkedTriSlot);
		Assert.True(DisplayController.instance.vignettingDarkness > 0.9f);
		Play.Run(2.5f);
		Assert.Equal(0, DisplayController.instance.vignettingDarkness);
		Assert.True(Play.Player.GetComponent<CharacterMotor>().canControl);
		Assert.Equal("WASD + mouse", TextOverlay.instance.hintTextComponent.text);
		Assert.Equal(1, TextOverlay.instance.hintTextComponent.color.a);
		Play.Run(1.2f, "w");
		Play.Run(5);
		Assert.Equal(0, EffectsController.instance.sandstorm.emissionRate);
		Assert.Equal(0, TextOverlay.instance.hintTextComponent.color.a);
		Assert.Equal(0, Host.exceptionCount);
	}
}
