/*
 * Runs a one-shot internet check as a coroutine on a persistent singleton and exposes the
 * in-progress flag and the last result through static properties. TestConnection raises Testing,
 * then CheckInternetConnectivity either fails fast on mobile data when roaming is not allowed, or
 * requests the ping endpoint and judges the reply. Testing is cleared at the end, so callers poll
 * it before reading Connection.
 */
using UnityEngine;
using System.Collections;
using GA;

public class ConnectionTester : MonoBehaviourSingletonPersistent<ConnectionTester>
{
    private bool testing;
    private bool InternetConnectivity;
		
	#region Properties
	
	public static bool Testing
	{
		get { return Instance.testing; }
	}
	
	public static bool Connection
	{
		get { return Instance.InternetConnectivity; }
	}
	
	#endregion
	
    #region Monobehaviour

    private void Start() 
    {
        testing = false;
        InternetConnectivity = false;
    }

    #endregion
	
    #region Public

    // check connection
    public void TestConnection()
    {
		testing = true;
        // Until the coroutine finishes, Connection still holds the result of the previous test.
        StartCoroutine("CheckInternetConnectivity");
    }

    #endregion

    #region Private

    public IEnumerator CheckInternetConnectivity()
    {
        // On a carrier network with roaming disallowed no request is made and the result is false.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork && !SettingsGA.AllowRoaming)
        { //No Wifi
            InternetConnectivity = false;
        }
        else
        { // WIFI
            string baseUrl = GA_Submit.GetBaseURL(true); 
            var url = baseUrl + "/" + "ping";
            WWW www = new WWW(url);
            yield return www;

            try
            {
                // A reply accepted by CheckServerReply counts as connected before the error check;
                // otherwise any error, or a body without a "status" of "ok", counts as offline.
                if (GA_Submit.CheckServerReply(www))
                {
                    InternetConnectivity = true;
                }
                else if (www.error != null)
                {
                    InternetConnectivity = false;
                }
                else
                {
                    // The cast throws if the decoded JSON is not a Hashtable; the catch below
                    // turns that into no connection.
                    var returnParam = (Hashtable)GA_MiniJSON.JsonDecode(www.text);
                    if (returnParam != null && returnParam.ContainsKey("status") && returnParam["status"].ToString().Equals("ok"))
                    {
                        InternetConnectivity = true;
                    }
                    else
                    {
                        InternetConnectivity = false;
                    }
                }
            }
            catch
            {
                InternetConnectivity = false;
            }
        }

		testing = false;
    }
	
	#endregion
}
