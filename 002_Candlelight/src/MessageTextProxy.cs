// A team mail in the inbox (MessageTextBar).
public class MessageTextProxy : MessageProxy {

	public MessageText GetMessageText() { return message as MessageText; }

	protected override Message NewMessage() { return new MessageText(); }
}
