/*
 * Thin client for team messaging commands. Each public method sends one command through the shared
 * gateway helper and converts the reply into plain callback arguments.
 */
using System;
using System.Collections;

public class MessageGateway : GatewayAccessor
{
	#region public section
	
	public delegate void OnGetLastMessagesResponse(bool success, string errors, MessageProxy[] messages);
	public static void GetLastMessages(OnGetLastMessagesResponse callback)
	{
		Hashtable arguments = new Hashtable();
		
		ExecuteCommand(GATEWAY_NAME, "getLastMessages", arguments, delegate(GatewayMessage response) {
			
			if (response.HaveErrors())
			{
				// On error the message array is null, so callbacks must check success before using
				// it.
				callback(false, response.GetErrorsInString(), null);
			}
			else
			{
				ArrayList serverMessages = response.GetData("messages") as ArrayList;
				MessageProxy[] messages = MessageProxy.UnserializeGenericList(serverMessages);

				callback(true, null, messages);
			}
		});
	}
	
	public delegate void OnSendMessageToTeamMembers(bool success, string[] errors);
	public static void SendMessageToTeamMembers(String message, OnSendMessageToTeamMembers callback)
	{
		Hashtable arguments = new Hashtable();
		arguments["message"] = message;
		
		ExecuteCommand(GATEWAY_NAME, "sendMessageTextToTeamMembers", arguments, delegate(GatewayMessage response) {
			// Success is just the absence of errors, and the error list is passed either way.
			callback (!response.HaveErrors(), response.GetErrors());
		});
	}
	
	public delegate void OnGetUnreadsCount(bool success, string errors, int nbUnreads);
	public static void GetUnreadsCount(OnGetUnreadsCount callback)
	{
		Hashtable arguments = new Hashtable();
		
		ExecuteCommand(GATEWAY_NAME, "getUnreadsCount", arguments, delegate(GatewayMessage response) {
			
			if (response.HaveErrors())
			{
				// Errors report a count of 0, so a 0 with success false does not mean there are no
				// unread messages.
				callback(false, response.GetErrorsInString(), 0);
			}
			else
			{
				// The count is read through its text form; any value that does not print as an
				// integer makes int.Parse throw.
				int nbUnreads = int.Parse (response.GetData("unreads_count").ToString() );
				
				callback(true, null, nbUnreads);
			}
		});
	}
	#endregion

	#region private / internal section
	/// <summary>
	/// Prefix that GatewayAccessor joins to each command name.
	/// </summary>
	private static String GATEWAY_NAME = "MessageGateway";
	#endregion
}
