/*
 * Launches obstacles that the revive trucks run into. OnCollisionEnter reads the hit object's
 * ObjectController type and prepares its Rigidbody so it can move. Depending on the type, that
 * means clearing isKinematic or constraints, stopping animations, or detaching it from its parent.
 * It then hands the body to one of two launch helpers. ProcessNormalCollision throws the object
 * forward and hides it one second later through DeactiveCoroutine, while ProcessHeavyCollision
 * throws it without scheduling a hide; both can play a crash sound. Types missing from the switch
 * are ignored, and objects without an ObjectController are launched only when tagged
 * Obstacle_Tier8.
 */
using UnityEngine;
using System.Collections;

public class ReviveTraillerCollisionController : MonoBehaviour 
{
    /// <summary>
    /// Launches rig only when it is non-kinematic and not fully frozen, so callers that want the
    /// launch clear isKinematic or constraints first; partial constraints still pass the check. The
    /// sound plays whether or not the launch happens, and a null audioPath skips it.
    /// </summary>
    private void ProcessNormalCollision (Rigidbody rig, string audioPath)
    {
        if ((rig.isKinematic == false) && (rig.constraints != RigidbodyConstraints.FreezeAll))
        {
            // Random.Range with int bounds returns 0 or 1, picking a left or right lean, and y
            // varies in [0.5, 1]. For y = 0.5 the raw vector (±0.8, 0.5, 5) has length about 5.09,
            // so the unit direction is about (±0.16, 0.10, 0.98) and the velocity below about
            // (±12.6, 7.9, 78.6).
            Vector3 dir = (Random.Range(0, 2) == 0) ? new Vector3(-0.8f, 0.5f + Random.value * 0.5f, 5f).normalized : new Vector3(0.8f, 0.5f + Random.value * 0.5f, 5f).normalized;
            
            rig.velocity = dir * 80f;
            
            // The one-second hide is scheduled on this trailer's component, so it only completes
            // while the trailer stays active for that second.
            StartCoroutine(DeactiveCoroutine(rig.gameObject));
        }
        
        if (audioPath != null)
        {
            // The sound is placed at this trailer's own Rigidbody position (the component's
            // rigidbody property), not at the hit object.
            AudioManager.GetSharedInstance().PlaySimple3DSound(audioPath, rigidbody.transform.position);
        }
    }
    
    
    /// <summary>
    /// Unlike the normal launch, this always forces rig non-kinematic and detaches it from its
    /// parent, so it has no precondition, and it schedules no deactivation for rig itself.
    /// </summary>
    private void ProcessHeavyCollision (Rigidbody rig, string audioPath)
    {
        rig.isKinematic = false;
        rig.transform.parent = null;
        
        // (±1, 1, 3) has length √11 ≈ 3.32, giving a unit direction of about (±0.30, 0.30, 0.90)
        // and a velocity of about (±15.1, 15.1, 45.2): slower and steeper than the normal launch.
        Vector3 dir = (Random.Range(0, 2) == 0) ? new Vector3(-1f, 1f, 3f).normalized : new Vector3(1f, 1f, 3f).normalized;
            
        rig.velocity = dir * 50f;
        
        if (audioPath != null)
        {
            AudioManager.GetSharedInstance().PlaySimple3DSound(audioPath, rigidbody.transform.position);
        }
    }
    
    
    /// <summary>
    /// Hides obj after one second; the null check uses Unity's overloaded comparison, so an object
    /// destroyed during the wait is skipped.
    /// </summary>
    private IEnumerator DeactiveCoroutine (GameObject obj)
    {
        yield return new WaitForSeconds(1f);

        if(obj != null)
        {
            obj.SetActive(false);
        }
    }
    
    
    private void OnCollisionEnter (Collision coll)
    {
        // Only objects carrying ObjectController go through the type switch; anything else falls
        // to the tag check at the end.
        ObjectController objController = coll.gameObject.GetComponent<ObjectController>();
        
        if (objController != null)
        {
            ObjectManager.ObjectType type = objController.GetObjectType();
            
            switch(type)
            {
            // Plain obstacle types go straight to ProcessNormalCollision, which launches them only
            // if they are already non-kinematic and not fully frozen; a null path means no sound.
            case ObjectManager.ObjectType.DamagedCar:
                ProcessNormalCollision(coll.gameObject.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
                break;
                
            case ObjectManager.ObjectType.RustyDrum_Normal:
                ProcessNormalCollision(coll.gameObject.rigidbody, "Sounds/Crash/SFX_Crash_Drum_3D");
                break;
            
            case ObjectManager.ObjectType.RustyDrum_Damaged:
                ProcessNormalCollision(coll.gameObject.rigidbody, "Sounds/Crash/SFX_Crash_Drum_3D");
                break;
                
            case ObjectManager.ObjectType.WireFence:
                ProcessNormalCollision(coll.gameObject.rigidbody, "Sounds/Crash/SFX_Crash_Fence_3D");
                objController.SetNoneInteractionType();
                break;
                
            case ObjectManager.ObjectType.HalfDamagedWireFence:
                ProcessNormalCollision(coll.gameObject.rigidbody, "Sounds/Crash/SFX_Crash_Fence_3D");
                objController.SetNoneInteractionType();
                break;
                
            case ObjectManager.ObjectType.CarBox:
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                break;
                
            case ObjectManager.ObjectType.WheatGroup:
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                break;
                
            case ObjectManager.ObjectType.CanyonRock:
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                break;
                
            case ObjectManager.ObjectType.HiddenGroundTrap:
                ProcessNormalCollision(coll.gameObject.rigidbody, "Sounds/Crash/SFX_Crash_Wood_3D");
                break;
                
            case ObjectManager.ObjectType.BigBrokenTree:
                ProcessNormalCollision(coll.gameObject.rigidbody, "Sounds/Crash/SFX_Crash_Wood_3D");
                break;
                
            case ObjectManager.ObjectType.SwingTree:
                ProcessNormalCollision(coll.gameObject.rigidbody, "Sounds/Crash/SFX_Crash_Wood_3D");
                break;
            
            case ObjectManager.ObjectType.JungleRollingStone:
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                break;
                
            case ObjectManager.ObjectType.Bison:
                // Stopping the animation and clearing isKinematic come before the call because
                // ProcessNormalCollision skips kinematic bodies.
                coll.gameObject.animation.Stop();
                coll.rigidbody.isKinematic = false;
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                break;
            
            case ObjectManager.ObjectType.StoneWeightTrap:
                coll.rigidbody.isKinematic = false;
                // Expects a direct child named Rope; only that child's renderer is hidden, the
                // body itself stays visible.
                coll.transform.Find("Rope").renderer.enabled = false;
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                break;
                
            case ObjectManager.ObjectType.MineCar:
                ProcessNormalCollision(coll.gameObject.rigidbody, "Sounds/Crash/SFX_Crash_Wood_3D");
                break;
                
            case ObjectManager.ObjectType.WaterTank:
                ProcessNormalCollision(coll.gameObject.rigidbody, "Sounds/Crash/SFX_Crash_Wood_3D");
                break;
            
            case ObjectManager.ObjectType.FallingStone:
                // FreezeAll would make ProcessNormalCollision skip the launch, so all constraints
                // are cleared first.
                coll.rigidbody.constraints = RigidbodyConstraints.None;
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                break;
            
            case ObjectManager.ObjectType.HorribleTree:
                coll.rigidbody.isKinematic = false;
                ProcessNormalCollision(coll.gameObject.rigidbody, "Sounds/Crash/SFX_Crash_Wood_3D");
                break;
                
            case ObjectManager.ObjectType.TombStoneTrap:
                // The tombstone's own renderer is hidden before it is launched, so it flies off
                // unseen and is deactivated after a second.
                coll.gameObject.renderer.enabled = false;
                coll.rigidbody.isKinematic = false;
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                break;
                
            case ObjectManager.ObjectType.CatacombCasket:
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                break;
            
            case ObjectManager.ObjectType.RunningMineCar:
                coll.rigidbody.isKinematic = false;
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                break;
                
            case ObjectManager.ObjectType.RunningExpressMineCar:
                coll.rigidbody.isKinematic = false;
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                break;
            
            case ObjectManager.ObjectType.HalloweenWagon:
                // The DangerousEvadeNode collider lives under the wagon's parent, so it has to be
                // disabled before the parent link is cut two steps below; the parent must have
                // that child.
                if (coll.transform.parent != null)
                {
                    coll.transform.parent.Find("DangerousEvadeNode").collider.enabled = false;
                }
                
                coll.transform.parent = null;
                coll.gameObject.animation.Stop();
                coll.rigidbody.isKinematic = false;
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                // The launch helper hides the wagon after one second and this destroys it after
                // five; Destroy still applies to the inactive object.
                Destroy(coll.gameObject, 5f);
                break;
            
            case ObjectManager.ObjectType.ExpressHalloweenWagon:
                if (coll.transform.parent != null)
                {
                    coll.transform.parent.Find("DangerousEvadeNode").collider.enabled = false;
                }
                
                coll.transform.parent = null;
                coll.gameObject.animation.Stop();
                coll.rigidbody.isKinematic = false;
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                Destroy(coll.gameObject, 5f);
                break;
                
            case ObjectManager.ObjectType.GrimReaper:
                ProcessNormalCollision(coll.gameObject.rigidbody, null);
                break;
            
            case ObjectManager.ObjectType.ChallengeRoadSwat:
                coll.rigidbody.constraints = RigidbodyConstraints.None;
                // Expects the parent to carry a SWATController; the crash is flagged there before
                // the body is launched.
                coll.transform.parent.GetComponent<SWATController>().SetCrashed();
                ProcessNormalCollision(coll.gameObject.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
                break;
                
            case ObjectManager.ObjectType.ChallengeRoadTrafficCar:
                // Flags the car as crashed on its own ChallengeRoadCarController before its
                // constraints are cleared and it is launched.
                coll.gameObject.GetComponent<ChallengeRoadCarController>().SetIsCrashed();
                coll.rigidbody.constraints = RigidbodyConstraints.None;
                ProcessNormalCollision(coll.gameObject.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
                break;
            
            case ObjectManager.ObjectType.ChallengeRoadCop:
                coll.rigidbody.isKinematic = false;
                coll.gameObject.animation.Stop();
                
                ChallengeRoadCopController roadCop = coll.gameObject.GetComponent<ChallengeRoadCopController>();
                
                // Chasing is turned off only when a ChallengeRoadCopController is present; the
                // launch below runs either way.
                if (roadCop != null)   
                {
                    coll.gameObject.GetComponent<ChallengeRoadCopController>()._isChasing = false;
                }
                
                ProcessNormalCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
                break;
                
            case ObjectManager.ObjectType.WheatFieldTruck:
                // Heavy vehicles are several bodies under one parent. Every child, including the
                // hit one, is detached, made non-kinematic and hidden after one second; the hit
                // body then gets the heavy launch.
                Transform train1 = coll.transform.parent;
                
                if (train1 != null)
                {
                    // Counting down keeps indexes valid: clearing child.parent removes it from
                    // train1, so with 3 children the loop takes index 2, then 1, then 0 without
                    // skipping any, while counting up would skip. Each child must have a
                    // Rigidbody.
                    for (int i = train1.childCount - 1; i >= 0; i--) 
                    {
                        Transform child = train1.GetChild(i);
                        
                        child.parent = null;
                        child.rigidbody.isKinematic = false;
                        
                        StartCoroutine(DeactiveCoroutine(child.gameObject));
                    }
                }
                
                // When the hit body had a parent it was already detached and scheduled for hiding
                // in the loop; here it only gets the heavy launch and sound.
                ProcessHeavyCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
                break;
                
            case ObjectManager.ObjectType.RailwayTrain:
                // Same break-up as the WheatFieldTruck case: all siblings are freed and hidden
                // after a second, then the hit body is thrown.
                Transform train2 = coll.transform.parent;
                
                if (train2 != null)
                {
                    for (int i = train2.childCount - 1; i >= 0; i--) 
                    {
                        Transform child = train2.GetChild(i);
                        
                        child.parent = null;
                        child.rigidbody.isKinematic = false;
                        
                        StartCoroutine(DeactiveCoroutine(child.gameObject));
                    }
                }
                
                ProcessHeavyCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
                break;
                
            case ObjectManager.ObjectType.RailwayExpressTrain:
                // Same break-up as the WheatFieldTruck case for the express train.
                Transform trainExpress = coll.transform.parent;
                
                if (trainExpress != null)
                {
                    for (int i = trainExpress.childCount - 1; i >= 0; i--) 
                    {
                        Transform child = trainExpress.GetChild(i);
                        
                        child.parent = null;
                        child.rigidbody.isKinematic = false;
                        
                        StartCoroutine(DeactiveCoroutine(child.gameObject));
                    }
                }
                
                ProcessHeavyCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
                break;
                
            case ObjectManager.ObjectType.SnowplowCar:
                // Same break-up as the WheatFieldTruck case for the snowplow and its parent's
                // other children.
                Transform truck = coll.transform.parent;
                
                if (truck != null)
                {
                    for (int i = truck.childCount - 1; i >= 0; i--) 
                    {
                        Transform child = truck.GetChild(i);
                        
                        child.parent = null;
                        child.rigidbody.isKinematic = false;
                        
                        StartCoroutine(DeactiveCoroutine(child.gameObject));
                    }
                }
                
                ProcessHeavyCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
                break;
            }
        }
        else
        {
            // Untyped objects are launched only when tagged Obstacle_Tier8, with the same
            // direction and speed as ProcessHeavyCollision but with no sound and no scheduled
            // hide; the object must have a Rigidbody.
            if (coll.gameObject.tag == "Obstacle_Tier8")
            {
                coll.gameObject.rigidbody.isKinematic = false;
                
                coll.transform.parent = null;
                
                Vector3 dir = (Random.Range(0, 2) == 0) ? new Vector3(-1f, 1f, 3f).normalized : new Vector3(1f, 1f, 3f).normalized;
            
                coll.rigidbody.velocity = dir * 50f;
            }
        }
    }
}
