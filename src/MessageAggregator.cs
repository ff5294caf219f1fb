/*
 * Queues typed messages per MessageMonitorType and delivers them later. Each T gets its own
 * singleton, whose constructor hooks HandleUpdateCallFunc into App. Subscribe and Remove edit one
 * combined delegate per message type. Publish queues that delegate with sender and args, and the
 * App callback drains the queue, so handlers never run inside Publish.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageArgs<T>
{
	public T Item{get;set;}

	public MessageArgs(T item)
	{
		Item = item;
	}
}

public class MessageAggregator<T>
{
	/// <summary>
	/// Keyed by the enum cast to int. The value is a multicast delegate and becomes null once every
	/// handler is removed, which Publish checks for.
	/// </summary>
	private readonly Dictionary<int, MessageHandler<T>> _messages = new Dictionary<int, MessageHandler<T>>();

	public static readonly MessageAggregator<T> Instance = new MessageAggregator<T>();

	/// <summary>
	/// Delegates are immutable, so a message queued before Remove still reaches the removed handler
	/// when the queue is drained.
	/// </summary>
	private List<KeyValuePair<MessageHandler<T>,KeyValuePair<object,MessageArgs<T>>>> _messagesNeedSend
	= new List<KeyValuePair<MessageHandler<T>, KeyValuePair<object, MessageArgs<T>>>>();

	private MessageAggregator()
	{
		App.Register(HandleUpdateCallFunc);
	}

	private void HandleUpdateCallFunc(float dt)
	{
		// Taken out of the queue first, so a message a handler publishes waits for the next update.
		var messagesSending = _messagesNeedSend.ToArray();
		_messagesNeedSend.Clear();
		foreach (var keyValuePair in messagesSending)
		{
			keyValuePair.Key(keyValuePair.Value.Key, keyValuePair.Value.Value);
		}
	}
	/// <summary>
	/// 订阅
	/// </summary>
	/// <param name="_monitorType"></param>
	/// <param name="handler"></param>
	public void Subscribe(MessageMonitorType _monitorType, MessageHandler<T> handler)
	{
		if (!_messages.ContainsKey((int)_monitorType))
		{
			_messages.Add((int)_monitorType, handler);
		}
		else
		{
			// Removing before adding keeps a handler from being registered twice; a repeated
			// Subscribe only moves it to the end of the call order.
			_messages[(int)_monitorType] -= handler;
			_messages[(int)_monitorType] += handler;
		}
	}
	/// <summary>
    /// 发送信息
    /// </summary>
    /// <param name="_monitorType"></param>
    /// <param name="sender"></param>
    /// <param name="args"></param>
	public void Publish(MessageMonitorType _monitorType, object sender, MessageArgs<T> args)
	{
		if (_messages.ContainsKey((int)_monitorType) && _messages[(int)_monitorType]!=null)
		{
			_messagesNeedSend.Add(new KeyValuePair<MessageHandler<T>, KeyValuePair<object,MessageArgs<T>>>(_messages[(int) _monitorType],new KeyValuePair<object, MessageArgs<T>>(sender,args)));
		}
	}
	/// <summary>
	/// 移除监听
	/// </summary>
	/// <param name="_monitorType"></param>
	/// <param name="handler"></param>
	public void Remove(MessageMonitorType _monitorType, MessageHandler<T> handler)
	{
		if (_messages.ContainsKey((int) _monitorType))
		{
			_messages[(int)_monitorType] -= handler;
		}
	}


}
