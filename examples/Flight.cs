// Does the game's part for the two modules.
#:project ../src/Projects/Caldatia-PartPack/Caldatia-PartPack.csproj
using System;
using UBPPVacMoon;
using UnityEngine;

var mun = new CelestialBody { Radius = 200000 };
FlightGlobals.currentMainBody = mun;
var ship = new Vessel { mainBody = mun };
// Altitude equals alt because the ship sits on the body's +y axis, straight above its centre.
void At(double alt) => ship.transform.position = new Vector3(0, (float)(mun.Radius + alt), 0);
var pilot = new LunarAutoPilot { part = new Part { vessel = ship } };
pilot.SendMessage("Start");
// At each altitude all four actions run in turn, so every printed line shows the button name and
// hook left after that action and the ones before it.
var actions = new (string, Action)[] { ("button", pilot.TogglePilot), ("Toggle Pilot", () => pilot.AGTogglePilot(null)), ("Activate Pilot", () => pilot.AGActivatePilot(null)), ("Deactivate Pilot", () => pilot.AGDeactivatePilot(null)) };
foreach (var alt in new[] { 8000, 3000 })
{
	At(alt);
	foreach (var (name, act) in actions)
	{
		act();
		Console.WriteLine($"{alt} m, {name}: button \"{pilot.Events["TogglePilot"].guiName}\", hooked {ship.OnFlyByWire != null}");
	}
}
// The last action run at 3000 m was Deactivate, so the pilot is engaged again for the descent.
pilot.AGActivatePilot(null);
ship.obt_velocity = new Vector3d(3, -80, 2);
var ctrl = new FlightCtrlState();
for (int alt = 3000; alt > 0; alt -= 900)
{
	At(alt);
	// ctrl is reused, so each frame starts from the previous frame's outputs; the altitudes run
	// 3000, 2100, 1200, 300.
	ship.OnFlyByWire?.Invoke(ctrl);
	Console.WriteLine($"fly-by-wire at {alt} m: yaw {ctrl.yaw:F3}, pitch {ctrl.pitch:F3}, roll {ctrl.roll}, throttle {ctrl.mainThrottle:F3}");
}
pilot.SendMessage("onPartDestroy");
Console.WriteLine($"onPartDestroy: hooked {ship.OnFlyByWire != null}");

var drive = new UBPPWarpDrive.UBPPWarpDrive { part = new Part { vessel = ship } };
var energy = new PartResource { resourceName = "WarpEnergy", amount = 6 };
drive.part.Resources.Add(energy);
drive.SendMessage("Start");
foreach (var alt in new[] { 100000, 50000 })
{
	At(alt);
	drive.AGWarpDrive(null);
	Console.WriteLine($"Activate Warp Drive at {alt} m: warping {drive.warping}");
	// Nothing in this loop clears warping, so it runs for as long as the drive keeps warping on.
	while (drive.warping)
	{
		drive.SendMessage("Update");
		Console.WriteLine($"Update: warping {drive.warping}, velocity up {ship.obt_velocity.y}, WarpEnergy {energy.amount:F2}");
	}
}
