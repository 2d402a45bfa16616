/*
 * Shared helper for gateway classes that sends a named server command and turns the raw reply into
 * a GatewayMessage.
 */
using System;
using System.Collections;

public class GatewayAccessor
{
	protected delegate void OnExecuteCommand(GatewayMessage response);
	
	protected static void ExecuteCommand(String gatewayName, String command, Hashtable arguments, OnExecuteCommand callback)
	{
		if (arguments == null)
			arguments = new Hashtable();
           
		// Commands are addressed as the gateway name, an underscore and the command, e.g.
		// "MessageGateway_getUnreadsCount". The callback always fires, with a no-server-response
		// message when the reply is not a Hashtable.
		FGateway.ExecuteWithCallback (gatewayName + "_" + command, arguments, new ULIB.RemoteCallback ((object resultObject) => {
            if (resultObject != null && resultObject is Hashtable)
            {
                callback(GatewayMessage.UnserializeNewInstance(resultObject as Hashtable));
            }
            else
            {
                callback(GatewayMessage.GenerateNoServerResponse());
            }
		}));
	}

}
