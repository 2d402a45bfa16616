/*
 * List-item adapter that turns one inbox row's Hashtable into the matching message bar. SetData
 * removes any bar left from a previous use of the item. It then instantiates one prefab chosen by
 * the exact runtime type of the "message" entry and parents it under this item.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MessageBarItem : FGListItem
{
    public MessageTextBar messageTextBarPrefab;
    public MessageTeamInvitationBar messageTeamInvitationBarPrefab;
	public MessageRequestEntitySummaryBar messageRequestEntitySummaryBarPrefab;

    public override void SetData(Hashtable objectData)
    {
        base.SetData(objectData);
        MessageProxy message = objectData["message"] as MessageProxy;

        // Clears the children left from earlier data, so the item holds at most one bar.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        // Uses exact type equality, so a subclass of these proxy types matches no branch, and any
        // unmatched type leaves the item empty.
        if (message.GetType().Equals(typeof(MessageTextProxy)))
        {
            MessageTextBar messagetextbar = Instantiate(messageTextBarPrefab);
            messagetextbar.SetMessageText(message as MessageTextProxy);
            messagetextbar.transform.SetParent(transform, false);
        }
        else if (message.GetType().Equals(typeof(MessageTeamInvitationProxy)))
        {
            MessageTeamInvitationBar teamInvitationBar = Instantiate(messageTeamInvitationBarPrefab);
            teamInvitationBar.transform.SetParent(transform, false);
            teamInvitationBar.SetMessage((message as MessageTeamInvitationProxy));
        }
		else if (message.GetType().Equals(typeof(MessageRequestEntityProxy)))
		{
			MessageRequestEntitySummaryBar requestEntityBar = Instantiate(messageRequestEntitySummaryBarPrefab);
			requestEntityBar.transform.SetParent(transform, false);
			requestEntityBar.SetMessageRequestEntity(message as MessageRequestEntityProxy);
		}
    }
}
