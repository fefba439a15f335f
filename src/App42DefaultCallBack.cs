/*
 * Adapts App42 SDK callbacks to typed events: the constructor subscribes the two given delegates,
 * OnSuccess casts the response to T and raises the success event, and OnException raises the
 * failure event and always logs the error.
 */
using UnityEngine;
using System;

public class App42DefaultCallBack<T> : com.shephertz.app42.paas.sdk.csharp.App42CallBack {
	public delegate void OnSuccessDelegate(T game);
	public delegate void OnExceptionDelegate(Exception e);
	
	public event OnSuccessDelegate OnSuccessEvent;
	public event OnExceptionDelegate OnExceptionEvent;
	

	
	public App42DefaultCallBack(OnSuccessDelegate success, OnExceptionDelegate exception)
	{
		OnSuccessEvent += success;
		OnExceptionEvent += exception;
	}
	#region implemented abstract members of App42CallBack
	
	public void OnSuccess (object response)
	{
		if(OnSuccessEvent != null)
		{
			// Throws InvalidCastException if the SDK response is not a T; passing null delegates
			// leaves both events empty.
			OnSuccessEvent( (T) response);
		}
	}
	
	public void OnException (Exception e)
	{
		if(OnExceptionEvent != null)
		{
			OnExceptionEvent(e);
		}
		
		Debug.Log("Exception : " + e);
	}
	
	#endregion
}
