/*
 * Builds a fresh 200 km main body and returns a module whose vessel sits straight above it at the
 * given altitude.
 */
using UnityEngine;

static class World
{
	public static T On<T>(double altitude) where T : PartModule, new()
	{
		var body = new CelestialBody { Radius = 200000 };
		FlightGlobals.currentMainBody = body;
		var vessel = new Vessel { mainBody = body };
		vessel.transform.position = new Vector3(0, (float)(body.Radius + altitude), 0);
		return new T { part = new Part { vessel = vessel } };
	}
}
