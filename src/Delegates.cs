/// <summary>
/// Parameterless callback used by effects, tweens and actions.
/// </summary>
public delegate void VoidCallFunc();

/// <summary>
/// Handler of a message published through MessageAggregator of payload type T.
/// </summary>
public delegate void MessageHandler<T>(object sender, MessageArgs<T> args);
