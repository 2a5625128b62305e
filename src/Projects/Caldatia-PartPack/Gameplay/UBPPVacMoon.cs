/*
 * Flies a landing autopilot: once switched on below a set altitude, it hooks the vessel's
 * fly-by-wire callback, and each control frame it steers against the sideways part of surface
 * drift. It also throttles toward a target speed that falls as the vessel nears the terrain. The
 * persisted switch, the action groups and the part-window event all go through ActivatePilot and
 * DeactivatePilot. Those two methods keep landerEnabled in step with whether AutoPilot is
 * subscribed, so each subscribe is matched by one unsubscribe.
 */
using System;
using UnityEngine;

namespace UBPPVacMoon
{
	public class LunarAutoPilot : PartModule
	{
		[UI_Toggle (enabledText = "On", disabledText = "Off"), KSPField (isPersistant = true, guiActive = true, guiActiveEditor = true, guiName = "Pilot")]
		public bool landerEnabled = false;
		[KSPField(isPersistant = true, guiActive = true, guiActiveEditor = true, guiName = "Activation Altitude"),
		 UI_FloatRange (minValue = 150f, maxValue = 12000f, stepIncrement = 50, scene=UI_Scene.All)]
		public float actAltitude = 5000;

		private void Start()
		{
			Fields["landerEnabled"].uiControlFlight.onFieldChanged = (f, o) => { landerEnabled = (bool)o; TogglePilot(); };
			// A saved "on" state is cleared first, because ActivatePilot only subscribes while
			// landerEnabled is false; this re-attaches the callback after loading, but only if the
			// vessel is already below actAltitude.
			if(landerEnabled)
			{
				landerEnabled = false;
				ActivatePilot();
			}
			RefreshPartWindow();
		}

		[KSPAction("Activate Pilot")]
		public void AGActivatePilot(KSPActionParam param)
		{
			ActivatePilot();
		}

		[KSPAction("Deactivate Pilot")]
		public void AGDeactivatePilot(KSPActionParam param)
		{
			DeactivatePilot();
		}

		[KSPAction("Toggle Pilot")]
		public void AGTogglePilot(KSPActionParam param)
		{
			TogglePilot();
		}
		
		public void ActivatePilot()
		{
			Double alt;
			Vector3d position;
			
			//grab where we are
			position = vessel.vesselTransform.position;
			alt = vessel.mainBody.GetAltitude(position);
			
			// Above actAltitude the call does nothing except refresh the label, so the pilot stays
			// off and must be activated again lower down.
			if(alt < actAltitude)
			{
				// Guards against adding AutoPilot to OnFlyByWire twice, which would apply the
				// corrections twice per frame.
				if(!landerEnabled)
				{
					landerEnabled = true;
					vessel.OnFlyByWire += AutoPilot;
				}
			}
			RefreshPartWindow();
		}
		
		public void DeactivatePilot()
		{
			if(landerEnabled)
			{
				landerEnabled = false;
				vessel.OnFlyByWire -= AutoPilot;
				RefreshPartWindow();
			}
		}

		[KSPEvent(guiActive = true, guiName = "Activate Pilot")]
		public void TogglePilot()
		{
			if(landerEnabled)
			{
				DeactivatePilot();
			}
			else
			{
				ActivatePilot();
			}
		}
		
		private void onPartDestroy()
		{
			// Removes the callback when the part goes, so the vessel no longer calls into this
			// module.
			vessel.OnFlyByWire -= AutoPilot;
		}
		
		
		private void onDisconnect()
		{
			vessel.OnFlyByWire -= AutoPilot;
		}
		
		private void RefreshPartWindow()
		{
				Events["TogglePilot"].guiName = landerEnabled ? "Deactivate Pilot" : "Activate Pilot";
		}
		
		//balancer
		private void AutoPilot(FlightCtrlState s)
		{
			if(!landerEnabled)
			{
				return;
			}
			
			
			
			Vector3d position; 
			Vector3d progradeVector; 
			Vector3d arc; 
			Vector3d normal;
			float heightFromTerrain;
			Vector3d surgrav;
			Vector3d nrmldir;
			Vector3d retrograde;
			Vector3d localRetrograde;
			Double x; 
			Double z;
			Double gain; 
			Double pitch;
			Double yaw;
			float ideal;
			float current;
			
			position = vessel.vesselTransform.position;	//this is the pos
			progradeVector = vessel.mainBody.getRFrmVel(position).normalized;
			arc = (position - vessel.mainBody.position).normalized;	//arc but we'll just use it for normal since planet may not be centereed
			normal = Vector3d.Cross(arc, progradeVector);			//forward pntd north vector; rocket on end of arm should point there.
			heightFromTerrain = vessel.GetHeightFromTerrain();
			surgrav = FlightGlobals.getGeeForceAtPosition(position); //down.
			nrmldir = vessel.transform.up;	//north/fwd
			
			retrograde = -1 * vessel.srf_velocity;
			
			// Converting to the vessel's own axes makes x and z the sideways parts of retrograde,
			// and these drive yaw and pitch.
			localRetrograde = vessel.transform.InverseTransformDirection(retrograde);
			x = localRetrograde.x;
			z = localRetrograde.z;
			
			// Works out to 25 × (0.025 − horizontal drift). For example, a drift of 0.01 gives
			// 0.375; any drift of 0.025 or more gives zero or less, and the floor below sets it to
			// 0.05.
			gain = .05f * (.025f - Mathf.Sqrt((float)x * (float)x + (float)z * (float)z)) * 500d;
			
			if(gain<=0)
			{
				gain = .05f;
			}
			
			yaw = gain * (x);
			pitch = -gain * (z);
			
			// Small values, including every negative one, are doubled, so corrections in the
			// negative direction are always amplified.
			if(yaw < .008)
			{
				yaw *= 2;
			}
			
			if(pitch < .008)
			{
				pitch *= 2;
			}
			
			//set roll/pitch/yaw
			s.roll = 0f;
			// Adds to the existing input instead of replacing it, so the correction builds up over
			// frames until the ±1.57 clamp.
			s.yaw += (float)yaw;
			s.pitch += (float)pitch;

			s.yaw = Mathf.Clamp(s.yaw, -1.57f, 1.57f);
			s.pitch = Mathf.Clamp(s.pitch, -1.57f, 1.57f);
			
			// Target speed shrinks with height; at 45 m above terrain it is 3.5 + 65/6.5 = 13.5
			// m/s.
			ideal = 3.5f + ((heightFromTerrain + 20f)/6.5f);
			
			current = (float)vessel.srf_velocity.magnitude;
			
			//throttling
			
			s.mainThrottle += (current-ideal)/current;
			s.mainThrottle = Mathf.Clamp(s.mainThrottle, 0f, 1f);

		}

	}
}
