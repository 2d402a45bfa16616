/*
 * Loads the player's latest messages into a scrollable inbox and keeps the unread-count badge
 * current. Refresh asks MessageGateway for messages, wraps each one in a Hashtable under the
 * "message" key, and sorts them newest-ID first with MessageComparer. It then computes a height
 * for each row and hands rows and heights to inboxScrollList. RefreshBadge queries only the unread
 * count and shows or hides the notification object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public class InboxPanel : MonoBehaviour
{
    public enum ContentPanels
    {
        None,
        Inbox,
    }

    public FGScrollList inboxScrollList;
    public GameObject notifMessage;
    public GameObject emptyInbox;
    public int messageTextSize;
    public int messageOthersSize;
    public float fontSize;

    private int badge = 0;

    public void Refresh()
    {
        MessageGateway.GetLastMessages((success, errors, messages) =>
        {
            // The empty-inbox placeholder is shown for both a null and a zero-length result.
            emptyInbox.SetActive(messages == null || messages.Length == 0);

            // Make a Hastable
            if (messages != null && messages.Length > 0)
            {
                ArrayList mlist = new ArrayList();
                List<float> compHeight = new List<float>();
                foreach (MessageProxy msg in messages)
                {
                    Hashtable htMap = new Hashtable ();
                    htMap.Add("message", msg);
                    mlist.Add(htMap);

                    // Re-sorts after every add; the final order is descending message ID.
                    mlist.Sort(new MessageComparer());
                }
                foreach(Hashtable msg in mlist)
                {
                    MessageProxy messP = (MessageProxy)msg["message"];
                    if (messP is MessageTextProxy)
                    {
                        MessageTextProxy mess = messP as MessageTextProxy;
                        // Text rows grow by fontSize per started 28-character line, using integer
                        // division: with messageTextSize 100 and fontSize 20, 28 characters gives
                        // 100, 29 gives 100 + 20 × 2 = 140, and 60 gives 100 + 20 × 3 = 160.
                        compHeight.Add(this.messageTextSize + fontSize *( mess.GetMessageText().GetText().Length > 28 ? mess.GetMessageText().GetText().Length / 28 + 1 : 0));
                       
                    }
                    else
                    {
                        compHeight.Add(this.messageOthersSize);
                    }

                }
                // mlist and compHeight are filled in the same order, so each height lines up with
                // its row by index.
                this.inboxScrollList.LoadData(mlist, compHeight);
                // Scrolls to the top, where the newest messages sit.
                this.inboxScrollList.listScroller.scrollRect.verticalNormalizedPosition = 1;
            }
            else
            {
                this.inboxScrollList.LoadData(new ArrayList());
            }

            badge = 0;
            // The badge is hidden after a refresh whether or not the request succeeded.
            notifMessage.SetActive(false);
        });
    }

    public void RefreshBadge()
    {
        MessageGateway.GetUnreadsCount((success, error, nbUnreads) =>
        {
            if (success)
            {
                if (nbUnreads > 0)
                {
                    notifMessage.SetActive(true);
                    notifMessage.GetComponentInChildren<Text>().text = nbUnreads.ToString();
                }
                else
                {
                    notifMessage.SetActive(false);
                }
                // The sound plays on every successful query, even when the count is zero.
                SoundManager.Play("notif");
            }
        });
    }

    private class MessageComparer : IComparer
    {
        /// <summary>
        /// Null entries sort last, a higher ID sorts first, and equal IDs compare as 0.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x == null) { return 1; }
            if (y == null) { return -1; }
            Hashtable hx = (Hashtable)x;
            MessageProxy mx = (MessageProxy)hx["message"];
            Hashtable hy = (Hashtable)y;
            MessageProxy my = (MessageProxy)hy["message"];

            if (mx.GetMessage().GetID() == my.GetMessage().GetID())
                return 0;
            else
                return mx.GetMessage().GetID() > my.GetMessage().GetID() ? -1 : 1;
        }
    }
}
