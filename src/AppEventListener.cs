/// <summary>
/// Declares a handler that receives one event value of type TEvent.
/// </summary>
public delegate void AppEventListener<TEvent>(TEvent evt);
