/*
 * Maps each event id to one multicast handler and calls it synchronously on Notify.
 */
using System.Collections.Generic;
/// <summary>
/// 即时单件事件
/// </summary>
public class SingleEvent<T>
{
    public delegate void EventHandler(T eventId, object para);
    private Dictionary<T, EventHandler> _EventHandlers;
    public SingleEvent()
    {
        _EventHandlers = new Dictionary<T, EventHandler>();
    }
    /// <summary>
    /// 订阅事件
    /// </summary>
    /// <param name="eventId">事件编号</param>
    /// <param name="handler">处理方法</param>
    public void Subscribe(T eventId, EventHandler handler)
    {
        if (_EventHandlers == null)
            return;
        if (_EventHandlers.ContainsKey(eventId))
        {
            // Handlers combine in subscription order. Subscribing the same handler twice makes it
            // run twice per Notify.
            _EventHandlers[eventId] += handler;
        }
        else
        {
            _EventHandlers.Add(eventId, handler);
        }
    }

    /// <summary>
    /// 退订事件
    /// </summary>
    /// <param name="eventId">事件编号</param>
    /// <param name="handler">处理方法</param>
    public void Unsubscribe(T eventId, EventHandler handler)
    {
        if (_EventHandlers == null)
            return;
        if (_EventHandlers.ContainsKey(eventId))
        {
            _EventHandlers[eventId] -= handler;
            // Removing the last handler drops the key, so Notify's ContainsKey check passes only
            // for ids that still have handlers.
            if (_EventHandlers[eventId] == null)
                _EventHandlers.Remove(eventId);
        }
    }

    /// <summary>
    /// 通知某个事件
    /// </summary>
    /// <param name="eventId">事件编号</param>
    /// <param name="para">参数</param>
    public void Notify(T eventId, object para)
    {
        if (_EventHandlers == null || (!_EventHandlers.ContainsKey(eventId)))
            return;
        // Runs every handler before returning. An exception in one handler stops the ones after
        // it.
        _EventHandlers[eventId](eventId, para);
    }
}
