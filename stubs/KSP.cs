// Stand-in for Kerbal Space Program's API: the members that the part modules call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public struct Vector3d
{
	public double x, y, z;
	public Vector3d(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
	public double magnitude => Math.Sqrt(x * x + y * y + z * z);
	public Vector3d normalized => (1 / magnitude) * this;
	public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3d operator *(double d, Vector3d v) => new Vector3d(d * v.x, d * v.y, d * v.z);
	public static Vector3d Cross(Vector3d a, Vector3d b) => new Vector3d(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static implicit operator Vector3(Vector3d v) => new Vector3((float)v.x, (float)v.y, (float)v.z);
	public static implicit operator Vector3d(Vector3 v) => new Vector3d(v.x, v.y, v.z);
}

public enum UI_Scene { All }
public class KSPField : Attribute { public bool isPersistant, guiActive, guiActiveEditor; public string guiName; }
public class KSPEvent : Attribute { public bool guiActive; public string guiName; }
/// <summary>
/// The name is dropped here, while KSP's KSPAction keeps it as the action's guiName.
/// </summary>
public class KSPAction : Attribute { public KSPAction(string guiName) { } }
public class UI_Toggle : Attribute { public string enabledText, disabledText; }
public class UI_FloatRange : Attribute { public float minValue, maxValue, stepIncrement; public UI_Scene scene; }
public class KSPActionParam { }
public class UI_Control { public Action<BaseField, object> onFieldChanged; }
public class BaseField { public UI_Control uiControlFlight = new UI_Control(); }

public class PartModule : MonoBehaviour
{
	public Part part;
	public Vessel vessel => part.vessel;
	public readonly Dictionary<string, KSPEvent> Events;
	public readonly Dictionary<string, BaseField> Fields;

	public PartModule()
	{
		Events = GetType().GetMethods().Where(m => m.IsDefined(typeof(KSPEvent))).ToDictionary(m => m.Name, m => m.GetCustomAttribute<KSPEvent>());
		// Every public field gets a BaseField here; in KSP only fields tagged with KSPField are
		// listed.
		Fields = GetType().GetFields().ToDictionary(f => f.Name, f => new BaseField());
	}
}

public class Part
{
	public Vessel vessel;
	public PartResourceList Resources = new PartResourceList();
}

public class PartResourceList : List<PartResource>
{
	public PartResource Get(string name) => Find(r => r.resourceName == name);
}

public class PartResource
{
	public string resourceName;
	public double amount;
}

public class FlightCtrlState
{
	public float roll, yaw, pitch, mainThrottle;
}

public delegate void FlightInputCallback(FlightCtrlState st);

public class Vessel : MonoBehaviour
{
	public CelestialBody mainBody;
	public FlightInputCallback OnFlyByWire;
	public Vector3d obt_velocity;
	public Transform vesselTransform => transform;
	public Vector3d srf_velocity => obt_velocity - mainBody.getRFrmVel(transform.position);
	public double altitude => mainBody.GetAltitude(transform.position);
	/// <summary>
	/// Returns altitude above Radius and ignores terrain, while KSP gives the height above the
	/// terrain below the vessel.
	/// </summary>
	public float GetHeightFromTerrain() => (float)altitude;
	public void SetWorldVelocity(Vector3d v) => obt_velocity = v;
}

public class CelestialBody
{
	public Vector3d position, angularVelocity;
	public double Radius, gravParameter;
	public double GetAltitude(Vector3d p) => (p - position).magnitude - Radius;
	public Vector3d getRFrmVel(Vector3d p) => Vector3d.Cross(angularVelocity, p - position);
}

public static class FlightGlobals
{
	public static CelestialBody currentMainBody;

	public static Vector3d getGeeForceAtPosition(Vector3d p)
	{
		Vector3d r = p - currentMainBody.position;
		return (-currentMainBody.gravParameter / (r.magnitude * r.magnitude)) * r.normalized;
	}
}
