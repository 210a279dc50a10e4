/// <summary>
/// A receiver of MessageDispatcher telegrams.
/// </summary>
public interface IMessageable {
	void OnMessage(MessageDispatcher.Telegram telegram);
}
