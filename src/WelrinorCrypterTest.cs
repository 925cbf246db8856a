using UnityEngine;

using Welrinor;

// MAC encypted: l33mcK4tObdZWtZw4qDoOw==

public class WelrinorCrypterTest : MonoBehaviour {
	public string toDecode1;
	public string toDecode2;
	public string toDecode3;
	public string toEncode;
	string orig = "Hello";
	string macEncrypted = "l33mcK4tObdZWtZw4qDoOw==";
	// Use this for initialization
	void Start () {
#if UNITY_IOS && !UNITY_EDITOR
		string addr = WelrinorMacAddress.GetMac ();
		Debug.Log ("macadd = " + addr);
		WelrinorCrypter.SetPrivateKey(WelrinorMacAddress.GetMac ());
#endif
		WelrinorCrypter.Initialize ();

		Debug.Log ("-----------");
		if (!string.IsNullOrEmpty (toEncode)) {
			Debug.Log (WelrinorCrypter.Encrypt (toEncode));
		}
		Debug.Log ("-----------");
	}

	void Test(){
		orig = WelrinorJsonConvert.Serialize (new ContactUsButton.MyDeviceData ());
		Debug.Log ("orig = " + orig);
		string encr = WelrinorCrypter.Encrypt (orig);
		Debug.Log ("Encr = " + encr);
		string decr = WelrinorCrypter.Decrypt (encr);
		Debug.Log ("decr = " + decr);

	}

	void TestSym(){
		orig = WelrinorJsonConvert.Serialize (new ContactUsButton.MyDeviceData ());
		Debug.Log ("Sym orig = " + orig);
		string encr = WelrinorCrypterSym.Encrypt (orig);
		Debug.Log ("Sym Encr = [" + encr + "]");
		string decr = WelrinorCrypterSym.Decrypt (encr);
		Debug.Log ("Sym decr = " + decr);
	}

	void TestEncryptMacDecryptWin(){
		string decr = WelrinorCrypter.Decrypt (macEncrypted);
		Debug.Log (" TestEncryptMacDecryptWin decr = " + decr);
	}
}
