/*
 * Fronts an EffectHandlerCollection on the same GameObject and forwards play, pause, stop and
 * count requests to it by integer id. Awake finds or adds the collection and initialises it with
 * the debug flag. It then calls the virtual Instantiation, where subclasses register their
 * handlers through Add.
 */
using UnityEngine;

using WelbeVel.Effects.Impl;

public class EffectsHandler : MonoBehaviour
{
    const string DEBUG_TEXT = "EffectHandlerCollection is null, did you linked it in the inspector?";
	
	
	
	protected EffectHandlerCollection _collection;
	
	public EffectHandlerCollection Collection {
		get{return _collection;}
	}
	
	
	[SerializeField]
	protected bool _isDebugging;
    
    
	public int CountAlive(int id) { return _collection.CountAlive(id);}
	public bool IsPlaying(int id) { return _collection.IsPlaying(id);}
	
	/// <summary>
	/// Play, Pause and Stop do nothing while no collection is set.
	/// </summary>
	public void Play(int id) { if(_collection != null) _collection.Play(id);}
	public void Play(int id, Vector3 position) {  if(_collection != null) _collection.Play(id, position);}
	public void Play(int id, Vector3 position, Quaternion rotation) { if(_collection != null) _collection.Play(id, position, rotation);}
	
	public void Pause(int id) { if(_collection != null) _collection.Pause(id);}
	public void Stop(int id) { if(_collection != null) _collection.Stop(id);}
	
	
	protected void Awake()
	{
		// After this line the collection is non-null: an existing component is reused, and
		// otherwise a new one is added.
		if(_collection == null) { _collection = GetComponent<EffectHandlerCollection>(); if(_collection == null) _collection = gameObject.AddComponent<EffectHandlerCollection>(); }		
		_collection.Instantiation(_isDebugging);
		
		Instantiation();
	}
	
	protected virtual void Instantiation() { }
	
	protected void Add(int id, EffectHandlerBase effectHandler) 
	{
		if(!CheckCollection()) 
            return;
		
		if(effectHandler == null) { DebugLog("effectHandler is null"); return; } 
		
		// The handler receives its id before it joins the collection.
		effectHandler.Instantiation(id);
		_collection.Add(id, effectHandler);
	}
	
	protected void DebugLog(string message) 
	{
		// Messages are dropped unless _isDebugging is set in the inspector.
		if(!_isDebugging) 
            return;
		
		Debug.Log($"<color=blue>{this}</color> - <b>{message}</b>"); 
	}
	
	protected bool CheckCollection()
	{
		if(_collection == null) 
        { 
            DebugLog(DEBUG_TEXT);
			return false; 
		} 
		
		return true;
	}
}
