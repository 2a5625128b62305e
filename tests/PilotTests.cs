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
}
