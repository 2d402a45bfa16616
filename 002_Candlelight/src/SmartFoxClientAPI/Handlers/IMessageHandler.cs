
/*
 * Declares a contract for handling a message object tagged with a type string.
 */
namespace SmartFoxClientAPI.Handlers
{
	public interface IMessageHandler
	{
        void HandleMessage(object msgObj, string type);
	}
}
