/*
 * Turns the register and unregister string callbacks into JM_Events plugin events that carry the
 * same string; AppVersionFailed ignores its message.
 */
using UnityEngine;


namespace EldaFen{
public class JM_SocialManager : MonoBehaviour {

	public JM_SocialManager() {}
	
	
	void GCMDeviceRegistered(string regID) {
		JM_Events.TriggerPluginsEvent (JM_EventType.GCMRegistered, regID);
	}
	
	void GCMDeviceUnRegistered(string message) {
		JM_Events.TriggerPluginsEvent (JM_EventType.GCMUnRegistered, message);
	}
	

	
	void AppVersionFailed (string message){
		
	}

}
}// end of namespace
