// Reads {className:P, MessageProxy:{message:<Message>, signature:<MessageSignaturePlayer>}, P:{...}}, P one of the proxies below; P keys: MessageTeamInvitationProxy:{team_invitation:<TeamInvitation>}, MessageTeamRequestProxy:{team_request:<TeamApplication>}, MessageRequestEntityProxy:{request_entity:<RequestEntity>, givers:[<RequestEntityGiver>]}, MessageTeamChallengeProxy:{owner_player_id, owner_player_name, text, time}, MessageTeamChallengeResultProxy:{owner_name, owner_score, opponent_name, opponent_score}, MessageSimpleTextProxy:{owner, text, time}.
using System.Collections;
using System.Collections.Generic;

public class MessageProxy {

	protected Message message;
	protected MessageSignaturePlayer signature;

	public Message GetMessage() { return message; }
	public MessageSignaturePlayer GetSignature() { return signature; }

	// The Message subclass this proxy carries.
	protected virtual Message NewMessage() { return new Message(); }

	public virtual void Unserialize(Hashtable serialized) {
		Hashtable inner = serialized["MessageProxy"] as Hashtable;
		if (inner == null) return;
		Hashtable messageObject = inner["message"] as Hashtable;
		if (messageObject != null) {
			message = NewMessage();
			message.Unserialize(messageObject);
		}
		signature = MessageSignaturePlayer.UnserializeGeneric(inner["signature"] as Hashtable);
	}

	// Builds the concrete proxy named by className (the bars are chosen by exact type); null for an unknown one.
	public static MessageProxy UnserializeGeneric(Hashtable serialized) {
		if (serialized == null) return null;
		MessageProxy proxy;
		switch (serialized.getString("className")) {
			case "MessageTextProxy": proxy = new MessageTextProxy(); break;
			case "MessageSimpleTextProxy": proxy = new MessageSimpleTextProxy(); break;
			case "MessageTeamInvitationProxy": proxy = new MessageTeamInvitationProxy(); break;
			case "MessageTeamRequestProxy": proxy = new MessageTeamRequestProxy(); break;
			case "MessageRequestEntityProxy": proxy = new MessageRequestEntityProxy(); break;
			case "MessageTeamChallengeProxy": proxy = new MessageTeamChallengeProxy(); break;
			case "MessageTeamChallengeResultProxy": proxy = new MessageTeamChallengeResultProxy(); break;
			default: return null;
		}
		proxy.Unserialize(serialized);
		return proxy;
	}

	// Unknown entries are left out.
	public static MessageProxy[] UnserializeGenericList(ArrayList serialized) {
		List<MessageProxy> proxies = new List<MessageProxy>();
		if (serialized != null) {
			foreach (object item in serialized) {
				MessageProxy proxy = UnserializeGeneric(item as Hashtable);
				if (proxy != null) proxies.Add(proxy);
			}
		}
		return proxies.ToArray();
	}
}
