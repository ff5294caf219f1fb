/*
 * Static shortcuts that forward sending, subscribing and removing to
 * MessageAggregator<T>.Instance, so delivery is deferred exactly as there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObserverHelper<T>
{
	public ObserverHelper()
	{

	}
	public static void SendMessage(MessageMonitorType _messageMonitorType, object _sender, MessageArgs<T> _args)
	{
        MessageAggregator<T>.Instance.Publish(_messageMonitorType, _sender, _args);
    }
	public static void AddEventListener(MessageMonitorType _messageMonitorType,MessageHandler<T> _handler)
	{
        MessageAggregator<T>.Instance.Subscribe(_messageMonitorType, _handler);
    }
	public static void RemovEventListener(MessageMonitorType _messageMonitorType, MessageHandler<T> _handler)
	{
		MessageAggregator<T>.Instance.Remove(_messageMonitorType, _handler);
	}
}
