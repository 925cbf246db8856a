/*
 * On enable, activates each assigned object and schedules it to turn off after delay seconds. On
 * disable, cancels the pending tweens on those objects so they are not switched off later.
 */
using UnityEngine;

public class DelayedDisable : MonoBehaviour {
    public float delay;
    public GameObject[] toDisable;

    void OnEnable() {
        if( toDisable != null ) {
            foreach( var obj in toDisable ) {
                if( obj != null ) { 
                    obj.SetActive(true);
                    Schedule(obj);
                }
            }
        }
    }

    void Schedule(GameObject obj) {
        LeanTween.delayedCall(obj, delay,
            () => {
                obj.SetActive(false);
            }).setUseEstimatedTime(true); // if we are timing 'pauses' - then this becomes vital
    }
    
    void OnDisable() {
        if( toDisable != null ) {
            foreach( var obj in toDisable ) {
                if( obj != null ) { 
                    LeanTween.cancel(obj);
                }
            }
        }
    }

}
