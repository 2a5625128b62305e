/*
 * Drives the vessel in the direction it points while it is above minWarpHeight and its WarpEnergy
 * resource lasts. On activation the orbital velocity is saved, and on deactivation it is restored.
 * Each frame while warping, Update zeroes the velocity and Warp sets a new one along the vessel's
 * up axis, scaled by warpSpeed, and drains energy in proportion to that speed. Every step looks up
 * a part resource named WarpEnergy.
 */
using System;
using UnityEngine;

namespace UBPPWarpDrive
{
	public class UBPPWarpDrive : PartModule
	{
		[KSPField (isPersistant = true, guiActive = true, guiActiveEditor = true, guiName = "Warp Drive"),
		 UI_Toggle (enabledText = "On", disabledText = "Off")]
		public bool 									warping = false;
		public bool 									warpable = false;
		public float 									warpEgPerSec = 300;
		[UI_FloatRange (minValue = 10, maxValue = 12000, stepIncrement = 10, scene=UI_Scene.All), KSPField (isPersistant = true, guiActive = true, guiActiveEditor = true, guiName = "Warp Acceleration")]
		public float 									warpSpeed = 6000;
		public Double 								minWarpHeight = 90000;
		public Vector3d								preWarpVelocity;

		private void Start() 
		{
			warping = false;
			warpable = false;
			Fields["warping"].uiControlFlight.onFieldChanged = (f, o) => { warping = (bool)o; if (warping) DeactivateWarpDrive(); else ActivateWarpDrive(); };

			//INIT
			print("Warp Drive Hasn't Exploded.");
		}

		private void Update()
		{
			//FIGURE OUT IF IN ORBIT
			if ( vessel.altitude > minWarpHeight )
			{
				// Once set, warpable stays true until DeactivateWarpDrive clears it, even if the
				// vessel later drops below minWarpHeight.
				warpable = true;
			}

			if (warping && warpable)
			{
				//WARP LIMIT ON MINIMUM ALTITUDE
				if ( vessel.altitude < minWarpHeight )
				{
					DeactivateWarpDrive ();
				}

				//CHECK ENERGY
				PartResourceList partResources = part.Resources;
				PartResource resWarpEG = partResources.Get ("WarpEnergy");  
				Double curWarpEG = resWarpEG.amount;

				if (curWarpEG <= 0 )
				{
					DeactivateWarpDrive();
				}

				// FORCE WARP TRAJECTORY

				if ( warping ) {

						vessel.obt_velocity -= vessel.obt_velocity;

						Warp();
				}

			}//endof if warping and warpable

		}//endof update

		[KSPAction("Activate Warp Drive")]
		public void AGWarpDrive(KSPActionParam param)
		{
			ActivateWarpDrive();
		}

		[KSPAction("Deactivate Warp Drive")]
		public void AGActivatePilot(KSPActionParam param)
		{
			DeactivateWarpDrive ();
		}


		public void ActivateWarpDrive() {
			PartResourceList partResources = part.Resources;
			PartResource resWarpEG = partResources.Get ("WarpEnergy");  
			Double curWarpEG = resWarpEG.amount;

			if ( curWarpEG > 0 && vessel.altitude > minWarpHeight)
			{
				warpable = true;
				warping = true;
				// This saved vector is what DeactivateWarpDrive puts back, so after warp the
				// vessel resumes its old orbital velocity at its new position.
				preWarpVelocity = vessel.obt_velocity;
			}
		} // end of activate

		public void DeactivateWarpDrive() {
			
			//TURN OFF WARP
			if (warping) {
				warping = false;
				warpable = false;
				vessel.SetWorldVelocity(preWarpVelocity);
			}
			
		} // end of deactivate

		public void Warp()
		{
			Vector3d Target;
			Vector3d Velocity;
			
			//CONVERT TO VECTORS
			Target = vessel.vesselTransform.position;
			Velocity = vessel.transform.up;
				
			//MOVE TO WARP SPEED
			Velocity = warpSpeed * Velocity;
			
			//FORCE VELOCITY FOR NOW
			vessel.obt_velocity = Velocity; 
			vessel.SetWorldVelocity(Velocity); 

			//CONSUME ENERGY
			PartResourceList partResources = part.Resources;
			PartResource resWarpEG = partResources.Get ("WarpEnergy");  
			// Drain per frame is warpEgPerSec × frame time × warpSpeed / 12000; with the defaults
			// at a 0.02 s frame that is 300 × 0.02 × 0.5 = 3, and only maximum speed drains the
			// full 300 per second.
			resWarpEG.amount -= ((warpEgPerSec * Time.deltaTime) * warpSpeed / 12000);

			// Clamped at zero so that Update's check of 0 or less shuts the drive down on the next
			// frame.
			if (resWarpEG.amount < 0) {
				resWarpEG.amount = 0;
			}
		}
	}//endof class
}//endof namespace
