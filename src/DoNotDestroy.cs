/*
 * Keeps the attached GameObject alive across scene loads from Awake onward.
 */
using UnityEngine;


public class DoNotDestroy : MonoBehaviour {
    void Awake(){
        DontDestroyOnLoad(gameObject);
    }

}
