using UnityEngine;
using Welrinor;

public class Test : MonoBehaviour 
{
    void Awake ()
    {
        // Set in Awake so the Debug line logged in Start gets through.
        WelrinorLog.SetLoggingLevel(WelrinorLog.LoggingLevel.Debug);
    }

	// Use this for initialization
	void Start () 
	{
		WelrinorLog.Dbg("hello");
	}

	public void ShowDialog ()
	{
		// Hooked up from scene buttons to try the dialog and toast by hand.
		WelrinorDialog.Instance.Show("myText", "myTitle");
	}

	public void ShowToast (){
	    WelrinorToast.Instance.Show("myToast");
	}

	// Update is called once per frame
	void Update () {
	
	}
}
