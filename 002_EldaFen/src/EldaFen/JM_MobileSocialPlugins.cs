/*
 * Wraps an Android Java plugin so game code can read device and phone data, launch apps, send SMS
 * or email and handle push registration. Initialise must run first on Android: it stores the
 * plugin's instance and the current Unity activity in static fields. Most calls go through the
 * private CallJavaMethod helpers, which do nothing or return a fixed fallback on other platforms.
 * For string and bool results, those helpers also log Java errors and return a default. The
 * Return* test methods, SendSMS and ComposeEmail call Java with no platform check.
 */
using UnityEngine;
using System;
using System.Globalization;
 
namespace EldaFen{
public class JM_MobileSocialPlugins
{
	/// <summary>
	/// Null until Initialise runs on Android; any call that reaches it earlier throws a
	/// NullReferenceException.
	/// </summary>
	static  AndroidJavaObject _androidPlugin;	
	/// <summary>
	/// Holds the current Unity activity; no method shown here reads it.
	/// </summary>
	static  AndroidJavaObject activity;	
	
	public static void Initialise(string gcmProjectID, string appTitle){
		
		if (Application.platform != RuntimePlatform.Android) 
			return;
		
		// The using block disposes the class handle once the instance reference has been taken.
		using(var pluginClass = new AndroidJavaClass("com.NorlaTor.SoldeRixSocial.SoldeRixSocial"))
		{
			_androidPlugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
		}
		
		
		var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = actClass.GetStatic<AndroidJavaObject>("currentActivity");
		
		_androidPlugin.Call("Initialise", gcmProjectID, appTitle);

	}
	
	public static string ReturnString(){
		AndroidJavaClass pluginExample = new AndroidJavaClass("com.NorlaTor.SoldeRixSocial.TestPlugins");
		return pluginExample.CallStatic<string>("ReturnString");
	}
	
	public static int ReturnInt(){
		AndroidJavaClass pluginExample = new AndroidJavaClass("com.NorlaTor.SoldeRixSocial.TestPlugins");
		return pluginExample.CallStatic<int>("ReturnInt");
	}
	public static string ReturnInstanceString(){
		AndroidJavaObject pluginExample = new AndroidJavaObject("com.NorlaTor.SoldeRixSocial.TestPlugins");
		return pluginExample.Call<string> ("ReturnInstanceString");
	}
	public static int ReturnInstanceInt(){
		AndroidJavaObject pluginExample = new AndroidJavaObject("com.NorlaTor.SoldeRixSocial.TestPlugins");
		return pluginExample.Call<int> ("ReturnInstanceInt");
	}
	
	/// <summary>
	/// Reports false when not on Android, and also when the Java call throws.
	/// </summary>
	public static bool IsAppInstalled(string bundleID){
		return CallJavaMethodBooleanWithParams("IsAppInstalled", bundleID);
	}
	
	
	public static void LaunchApplication(string bundleID){		
		CallJavaMethod("LaunchApplication", bundleID);
	}
	
	public static double GetCurAppVersion(){

		// Off Android the version is 1.0; the float literal widens to double.
		if (Application.platform != RuntimePlatform.Android) 
			return 1.0f;

		string retVal = "1.0";

		retVal = _androidPlugin.Call<string> ("GetCurAppVersion", JM_Config.instance.BundleID);

		double fRetVal = 1.0;

		// Parsing uses the invariant culture, so "2.5" gives 2.5 on any device locale; a null
		// reply or one like "2.5.1" fails to parse and gives 1.0.
		if ( double.TryParse( retVal, NumberStyles.Float, CultureInfo.InvariantCulture, out fRetVal ) ) {
			// Converted Sucessfully			
			return fRetVal;
		}
		
		return 1.0f;
	}
	
	public static string GetPhoneNum(){		
		return CallJavaMethodString("GetPhoneNum");
	}
	
	public static string GetDeviceID(){		
		return CallJavaMethodString("GetDeviceID");
	}
	
	public static string GetIMEI(){		
		return CallJavaMethodString("GetIMEI");
	}
	
	public static string GetSimSerial(){
		return CallJavaMethodString("GetSimSerial");
	}
	
	public static string GetNetworkCountryISO(){
		return CallJavaMethodString("GetNetworkCountryISO");
	}
	
	public static string GetSimCountryISO(){
		return CallJavaMethodString("GetSimCountryISO");
	}
	
	public static string GetSoftwareVersion(){
		return CallJavaMethodString("GetSoftwareVersion");
	}
	
	public static string GetPhoneType(){
		return CallJavaMethodString("GetPhoneType");
	}
	
	public static string GetCurrentLocation(){
		return CallJavaMethodString("GetCurrentLocation");
	}

	public static void CallPhone(string phNo){		
		CallJavaMethod("CallPhone", phNo);
	}

	/// <summary>
	/// Needs Initialise to have run on Android; on any other platform _androidPlugin is null.
	/// </summary>
	public static void SendSMS(string receiverNo, string message){	
		_androidPlugin.Call("SendSMS", receiverNo, message);
	}
	
	public static void SendSMS(string message){	
		_androidPlugin.Call("SendSMS", message);
	}
	
	/// <summary>
	/// The subject defaults to "Greetings" when the caller passes only an address.
	/// </summary>
	public static void ComposeEmail(string emailAddress, string subject = "Greetings"){	
		_androidPlugin.Call("ComposeEmail", emailAddress, subject);
	}
	
	public static void GCM_Register(string senderID){
		CallJavaMethod("GCM_Register", senderID);
	}
	
	public static void GCM_UnRegister() {
		CallJavaMethod("GCM_UnRegister");
	}
	
	public static string GCM_GetDeviceToken(){
		return CallJavaMethodString("GCM_GetDeviceToken");
	}
	

	
	static void CallJavaMethod(string methodName, string params1){

		if (Application.platform != RuntimePlatform.Android) 
			return;

		_androidPlugin.Call(methodName, params1);	
	}
	
	static void CallJavaMethod(string methodName){		

		if (Application.platform != RuntimePlatform.Android) 
			return;

		_androidPlugin.Call(methodName);	
	}
	
	static string CallJavaMethodString(string methodName){
		
		if (Application.platform != RuntimePlatform.Android) 
			return "Real device required to call this function.";


		string strReturn = string.Empty;

		// The Java call runs on this thread, so its answer is there to return.
		try {	
			strReturn = _androidPlugin.Call<string>(methodName);
		}catch(Exception e){
			Debug.Log("Error : " + e.Message);
		}
		
		return strReturn;
	}
	
	static bool CallJavaMethodBoolean(string methodName){

		if (Application.platform != RuntimePlatform.Android) 
			return false;


		// False is returned both off Android and when the call throws, so callers cannot tell
		// either case from a real false.
		bool bCorrect = false;
		
		try{				
			bCorrect = _androidPlugin.Call<bool>(methodName);
		}catch(Exception e){
			Debug.Log("Error : " + e.Message);
		}		
		
		return bCorrect;	
	}
	
	static bool CallJavaMethodBooleanWithParams(string methodName, string params1){

		if (Application.platform != RuntimePlatform.Android) 
			return false;


		bool bCorrect = false;
		
		try{				
			bCorrect = _androidPlugin.Call<bool>(methodName, params1);
		}catch(Exception e){
			Debug.Log("Error : " + e.Message);
		}		
		
		return bCorrect;	
	}
	
	static int CallJavaMethodInteger(string methodName){

		if (Application.platform != RuntimePlatform.Android) 
			return 0;


		// Unlike the string and bool helpers, this one does not catch Java exceptions.
		return _androidPlugin.Call<int>(methodName);
	}
	

	static double CallJavaMethodDoubleWithParams(string methodName, string params1){ 

		// 1.0 is the off-Android fallback, the same value GetCurAppVersion uses.
		if (Application.platform != RuntimePlatform.Android) 
			return 1.0f;


		return _androidPlugin.Call<double> (methodName, params1);
	}

	static string CallJavaMethodStringWithParams(string methodName, string params1){ 

		if (Application.platform != RuntimePlatform.Android) 
			return "1.0";


		return _androidPlugin.Call<string> (methodName, params1);
	}
}
}
