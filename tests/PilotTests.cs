using UBPPVacMoon;
using Xunit;

public class PilotTests
{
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
	public void PilotSavedOnEngagesAtStart()
	{
		var below = World.On<LunarAutoPilot>(1000);
		below.landerEnabled = true;
		below.SendMessage("Start");
		Assert.NotEqual(0, Frame(below, 0.5, -200, 0.3).yaw);
	}

	[Fact]
	public void ActionGroupsActivateOnlyBelowActivationAltitude()
	{
		var above = World.On<LunarAutoPilot>(8000);
		above.AGActivatePilot(null);
		Assert.False(above.landerEnabled);
		Assert.Null(above.vessel.OnFlyByWire);
		var below = World.On<LunarAutoPilot>(1000);
		below.AGTogglePilot(null);
		Assert.NotNull(below.vessel.OnFlyByWire);
		below.AGDeactivatePilot(null);
		Assert.False(below.landerEnabled);
		Assert.Null(below.vessel.OnFlyByWire);
	}

	[Fact]
	public void ControlLawCancelsDriftAndThrottlesToIdealSpeed()
	{
		var pilot = World.On<LunarAutoPilot>(1000);
		pilot.AGActivatePilot(null);
		// drift over .025: cbr = .05; yaw = 2 * .05 * -0.5; pitch = -.05 * -0.3; ideal = 3.5 + 1020 / 6.5
		var s = Frame(pilot, 0.5, -200, 0.3);
		Assert.Equal(0, s.roll);
		Assert.Equal(-0.05, s.yaw, 4);
		Assert.Equal(0.015, s.pitch, 4);
		Assert.Equal((200.00085 - 160.42308) / 200.00085, s.mainThrottle, 4);
		// drift 0.01: cbr = .05 * (.025 - .01) * 500; yaw = 2 * .375 * -0.01
		Assert.Equal(-0.0075, Frame(pilot, 0.01, -100, 0).yaw, 4);
		// held at 1.57; slower than ideal
		s = Frame(pilot, -100, -10, -50);
		Assert.Equal(1.57, s.yaw, 4);
		Assert.Equal(-1.57, s.pitch, 4);
		Assert.Equal(0, s.mainThrottle);
	}
}
