/*
 * Lets plain objects run code each Update, FixedUpdate and LateUpdate by adding Actions to three
 * multicast delegates that this single MonoBehaviour invokes, and runs one-shot timers as
 * coroutines on itself. Subscribers are called in subscription order. A duplicate subscription
 * runs twice, and an Unsubscribe removes one copy. Coroutines returned by SetTimer belong to this
 * instance, so stopping them must go through CancelTimer or this instance's StopCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 更新模块和计时器模块
/// </summary>
public class CustomerUpdateMono : MBSingleton<CustomerUpdateMono>
{
	private Action _OnUpdate;
	private Action _OnFixedUpdate;
	private Action _OnLateUpdate;

	private List<Action> _ActionsClearBuff;

	public void Subscribe(Action updateFunction)
	{
		if (updateFunction == null)
			return;
		if (_OnUpdate == null)
		{
			_OnUpdate = updateFunction;
		}
		else
		{
			_OnUpdate += updateFunction;
		}
	}

	public void Unsubscribe(Action updateFunction)
	{
		if (_OnUpdate != null)
		{
			_OnUpdate -= updateFunction;
		}
	}

	public void SubscribeFixedUpdate(Action updateFunction)
	{
		if (updateFunction == null)
			return;
		if (_OnFixedUpdate == null)
		{
			_OnFixedUpdate = updateFunction;
		}
		else
		{
			_OnFixedUpdate += updateFunction;
		}
	}

	public void UnsubscribeFixedUpdate(Action updateFunction)
	{
		if (_OnFixedUpdate != null)
		{
			_OnFixedUpdate -= updateFunction;
		}
	}

	public void SubscribeLateUpdate(Action updateFunction)
	{
		if (updateFunction == null)
			return;
		if (_OnLateUpdate == null)
		{
			_OnLateUpdate = updateFunction;
		}
		else
		{
			_OnLateUpdate += updateFunction;
		}
	}

	public void UnsubscribeLateUpdate(Action updateFunction)
	{
		if (_OnLateUpdate != null)
		{
			_OnLateUpdate -= updateFunction;
		}
	}

	public override void Awake()//必须为virtual 否则子类无法重写
	{
		// Clears the Update and FixedUpdate delegates, so anything subscribed to them before Awake
		// runs is dropped.
		_OnUpdate = null;
		_OnFixedUpdate = null;
		_ActionsClearBuff = new List<Action>();
	}
	void Update()
	{
		if (_OnUpdate != null)
		{
			_OnUpdate();
		}
	}
	void FixedUpdate()
	{
		if (_OnFixedUpdate != null)
		{
			_OnFixedUpdate();
		}
	}
	void LateUpdate()
	{
		if (_OnLateUpdate != null)
		{
			_OnLateUpdate();
		}
	}

    #region 计时器模块
    //比如:等待一秒，调用一下回调函数
    public Coroutine SetTimer(float t, Action callback, bool realTime = false)
    {
        // Example: SetTimer(1, cb) calls cb after one second of game time. With realTime true,
        // Time.timeScale 0 does not hold it back.
        return StartCoroutine(OnSetTimer(t, callback, realTime));
    }
    IEnumerator OnSetTimer(float t, Action callback, bool realTime)
    {
        if (realTime)
            yield return new WaitForSecondsRealtime(t);
        else
            yield return new WaitForSeconds(t);
        if (null != callback)
            callback();
    }
    //取消定时器
    public void CancelTimer(Coroutine coroutine)
    {
        // A null handle is ignored, so a timer that was never started can still be passed in.
        if (null == coroutine)
            return;
        StopCoroutine(coroutine);
    }
    #endregion
}
