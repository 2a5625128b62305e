/*
 * Xunit tests of UBPPWarpDrive: refusal below 90 km or without WarpEnergy, velocity forced along
 * the vessel's up axis each Update, energy burn, and cut-out on low altitude or empty energy.
 */
using UnityEngine;
using Xunit;
using Drive = UBPPWarpDrive.UBPPWarpDrive;

public class WarpDriveTests
{
	static Drive Ready(double altitude, double warpEnergy)
	{
		var drive = World.On<Drive>(altitude);
		drive.part.Resources.Add(new PartResource { resourceName = "WarpEnergy", amount = warpEnergy });
		drive.SendMessage("Start");
		// Set after Start; it is static, so it stays 1/30 s for any later code too.
		Time.deltaTime = 1f / 30;
		return drive;
	}

	[Fact]
	public void ActivationNeedsNinetyKilometresAndWarpEnergy()
	{
		var low = Ready(50000, 10);
		low.AGWarpDrive(null);
		Assert.False(low.warping);
		var empty = Ready(100000, 0);
		empty.AGWarpDrive(null);
		Assert.False(empty.warping);
	}

	[Fact]
	public void FramesForceVelocityAlongNoseAndBurnEnergy()
	{
		var drive = Ready(100000, 6);
		var energy = drive.part.Resources.Get("WarpEnergy");
		drive.vessel.transform.up = new Vector3(0.6f, 0.8f, 0);
		drive.AGWarpDrive(null);
		drive.SendMessage("Update");
		// With up (0.6, 0.8, 0), velocities 3600 and 4800 are 6000 m/s along the nose; energy 6
		// drops to 1 in one frame, and the next frame stops at 0.
		Assert.Equal(3600, drive.vessel.obt_velocity.x, 1);
		Assert.Equal(4800, drive.vessel.obt_velocity.y, 1);
		Assert.Equal(1, energy.amount, 4);
		drive.SendMessage("Update");
		Assert.Equal(0, energy.amount);
		drive.SendMessage("Update");
		Assert.False(drive.warping);
	}

	[Fact]
	public void CutsOutBelowNinetyKilometresOrOnDeactivate()
	{
		var drive = Ready(100000, 12);
		drive.AGWarpDrive(null);
		drive.SendMessage("Update");
		drive.vessel.transform.position = new Vector3(0, 250000, 0);
		drive.SendMessage("Update");
		Assert.False(drive.warping);
		drive.vessel.transform.position = new Vector3(0, 300000, 0);
		drive.vessel.obt_velocity = new Vector3d(1, 2, 3);
		drive.warping = true;
		drive.Fields["warping"].uiControlFlight.onFieldChanged(null, false);
		drive.SendMessage("Update");
		// 12 less two frames of 5 units gives 2, so the frame after the callback still burns
		// energy.
		Assert.Equal(2, drive.part.Resources.Get("WarpEnergy").amount, 4);
		drive.AGActivatePilot(null);
		Assert.Equal(1, drive.vessel.obt_velocity.x);
	}
}
