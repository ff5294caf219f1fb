/*
 * Plays an experience pickup effect. A flyer follows a three-point Curvy spline from a start
 * position to an end position, and when it arrives a hit effect shows at the end for half a second
 * before Back is called. Play resets both parts and starts the coroutine. OnEnd, which receives
 * the spline controller's move-event arguments, stops the flyer, starts the hit timer and runs the
 * completion callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FluffyUnderware.Curvy.Controllers;
public class ExpEffect : EffectBase {

    public SplineController expFly;
    public GameObject expHit;
    private int hitExpTimeHandel = -1;
	public void Play(Vector3 from, Vector3 to, VoidCallFunc voidCallFunc=null){
        this.gameObject.SetActive(true);
        onComplete = voidCallFunc;
        expFly.gameObject.SetActive(false);
        expHit.gameObject.SetActive(false);
        expHit.transform.position = to;
        expFly.transform.position = from;

        StartCoroutine(IPlay(from, to));
    }
    IEnumerator IPlay(Vector3 from, Vector3 to){
        expFly.gameObject.SetActive(true);
        // Control points are written only after the controller and its spline report that they are
        // initialized. Until then the coroutine waits one frame at a time.
        while(!expFly.IsInitialized || !expFly.Spline.IsInitialized){
            yield return new WaitForEndOfFrame();
        }
        //向上弯曲
        //上挑还是下沉
        Vector3 mid = (from + to) / 2f;
        float distance = Vector3.Distance(from, to);
        // The midpoint is shifted left or right on x by a third of the distance, each side about
        // half the time. For example, from (0,0,0) to (0,6,0) the midpoint (0,3,0) becomes
        // (-2,3,0) or (2,3,0).
        if (Random.Range(0,100) < 50){
            mid.x -= distance/3f;
        } else {
            mid.x += distance/3f;
        }

        expFly.Spline.ControlPoints[0].position = from;
        expFly.Spline.ControlPoints[1].position = mid;
        expFly.Spline.ControlPoints[2].position = to;

        expFly.transform.position = from;
        expFly.Position = 0f;

        expFly.Play();
    }

    public void OnEnd(FluffyUnderware.Curvy.CurvySplineMoveEventArgs arg0)
    {
        expFly.Stop();
        expFly.gameObject.SetActive(false);
        // Cancels a pending hide timer so an earlier timeout cannot hide this new hit early. The
        // completion callback runs right away, before the hit finishes.
        if(hitExpTimeHandel >= 0){
            TimerUtil.RemoveTimeOut(hitExpTimeHandel);
        }
        expHit.gameObject.SetActive(true);
        hitExpTimeHandel = TimerUtil.SetTimeOut(0.5f, (float dt)=>{
            hitExpTimeHandel = -1;
            expHit.gameObject.SetActive(false);
            Back();
        });
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
