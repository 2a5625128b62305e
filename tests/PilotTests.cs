/*
 * Xunit tests that engage LunarAutoPilot through its button, its saved field or its action groups,
 * then check whether vessel.OnFlyByWire is hooked and what one frame writes into a
 * FlightCtrlState.
 */
using UBPPVacMoon;
using Xunit;

public class PilotTests
{
	/// <summary>
	/// With no hook the state comes back with yaw 0, so a nonzero yaw shows the pilot is hooked;
	/// roll starts at 0.3 so a reset to 0 can be seen.
	/// </summary>
	static FlightCtrlState Frame(LunarAutoPilot pilot, double x, double y, double z)
	{
		pilot.vessel.obt_velocity = new Vector3d(x, y, z);
		var s = new FlightCtrlState { roll = 0.3f };
		pilot.vessel.OnFlyByWire?.Invoke(s);
		return s;
	}

	[Fact]
	public void ButtonHooksAndUnhooksThePilot()
	{
		var pilot = World.On<LunarAutoPilot>(1000);
		pilot.TogglePilot();
		Assert.NotEqual(0, Frame(pilot, 0.5, -200, 0.3).yaw);
		Assert.Equal("Deactivate Pilot", pilot.Events["TogglePilot"].guiName);
		pilot.TogglePilot();
		Assert.Null(pilot.vessel.OnFlyByWire);
		Assert.Equal("Activate Pilot", pilot.Events["TogglePilot"].guiName);
	}

	[Fact]
	public void PilotSavedOnEngagesAtStartAndSwitchesOffInFlight()
	{
		var below = World.On<LunarAutoPilot>(1000);
		below.landerEnabled = true;
		below.SendMessage("Start");
		Assert.NotEqual(0, Frame(below, 0.5, -200, 0.3).yaw);
		below.landerEnabled = false;
		// The stub UI never fires onFieldChanged, so the test calls the field's handler by hand
		// after changing the field.
		below.Fields["landerEnabled"].uiControlFlight.onFieldChanged(null, true);
		Assert.Null(below.vessel.OnFlyByWire);
	}

	[Fact]
	public void ActionGroupsActivateOnlyBelowActivationAltitude()
	{
		var above = World.On<LunarAutoPilot>(8000);
		above.AGActivatePilot(null);
		Assert.Null(above.vessel.OnFlyByWire);
		var below = World.On<LunarAutoPilot>(1000);
		below.AGTogglePilot(null);
		Assert.NotNull(below.vessel.OnFlyByWire);
		below.AGDeactivatePilot(null);
		Assert.Null(below.vessel.OnFlyByWire);
	}

	[Fact]
	public void ControlLawCancelsDriftAndThrottlesToIdealSpeed()
	{
		var pilot = World.On<LunarAutoPilot>(1000);
		pilot.AGActivatePilot(null);
		var s = Frame(pilot, 0.5, -200, 0.3);
		Assert.Equal(0, s.roll);
		Assert.Equal(-0.05, s.yaw, 4);
		Assert.Equal(0.015, s.pitch, 4);
		// 200.00085 is the magnitude of (0.5, -200, 0.3), so the expected throttle is the share of
		// that speed above 160.42308.
		Assert.Equal((200.00085 - 160.42308) / 200.00085, s.mainThrottle, 4);
		for (int i = 0; i < 5; i++) pilot.vessel.OnFlyByWire(s);
		Assert.Equal(1, s.mainThrottle);
		Assert.Equal(-0.0075, Frame(pilot, 0.01, -100, 0).yaw, 4);
		s = Frame(pilot, -100, -10, -50);
		Assert.Equal(1.57, s.yaw, 4);
		Assert.Equal(-1.57, s.pitch, 4);
		Assert.Equal(0, s.mainThrottle);
	}
}
