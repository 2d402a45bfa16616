/*
 * Thin static entry point that builds a GatewayMessage from its serialized hashtable.
 */
using System.Collections;
using ULIB;

public static class GatewayHelper {
	
	public static GatewayMessage UnserializeMessage(Hashtable messageObject){
		return GatewayMessage.UnserializeNewInstance(messageObject);
	}
}
