/*
 * Registers a car's effect handlers with the EffectsHandler base under integer IDs and forwards
 * play, pause and stop requests by effect kind. The three collision effects use their enum value
 * as ID, while each entry of the exhaust smoke array gets its own ID above the enum range.
 * ExhaustSmoke requests in Play, Pause and Stop are expanded into one call per exhaust entry, so
 * all smokes act together. Instantiation must register handlers before these IDs mean anything to
 * the base.
 */
using UnityEngine;

using WelbeVel.Effects;
using WelbeVel.Effects.Impl;

public class CarEffects : EffectsHandler 
{
	public enum EffectType
	{
		/// <summary>
		/// ExhaustSmoke is pinned to 3 because GetExhaustSmokeID builds the per-exhaust IDs by
		/// adding to it.
		/// </summary>
		CollisionHit, CollisionCriticalHit, CollisionLooping, ExhaustSmoke = 3, 
	}

	[SerializeField]
	protected WelbeVel.Effects.Impl.EffectHandlerBase _collisionHit;                             //WelbeVel.Effects.Impl.EffectHandlerBase
	[SerializeField]
	protected WelbeVel.Effects.Impl.EffectHandlerBase _collisionCriticalHit;                             //WelbeVel.Effects.Impl.EffectHandlerBase
	[SerializeField]
	protected WelbeVel.Effects.Impl.EffectHandlerBase _collisionLooping;                             //WelbeVel.Effects.Impl.EffectHandlerBase

	[SerializeField]
	protected WelbeVel.Effects.Impl.EffectHandlerBase[] _exhaustSmokes;      

	/// <summary>
	/// The offset keeps exhaust IDs clear of the enum values 0–3.
	/// </summary>
	private const int BaseExhaustID = 10;


	public WelbeVel.Effects.Impl.EffectHandlerBase CollisionHit
	{
		get { return _collisionHit;}
	}

	public WelbeVel.Effects.Impl.EffectHandlerBase CollisionCriticalHit
	{
		get { return _collisionCriticalHit;}
	}

	public WelbeVel.Effects.Impl.EffectHandlerBase CollisionLooping
	{
		get { return _collisionLooping;}
	}

	public WelbeVel.Effects.Impl.EffectHandlerBase[] ExhaustSmokes
	{
		get { return _exhaustSmokes;}
	}

	/// <summary>
	/// GetCountAlive and IsPlaying do not expand ExhaustSmoke; they look up ID 3 directly.
	/// </summary>
	public int GetCountAlive(EffectType effectType)
	{
		return _collection.CountAlive(GetID(effectType));
	}

	public bool IsPlaying(EffectType effectType)
	{
		return IsPlaying(GetID(effectType));
	}

	public void Play(EffectType effectType)
	{
		// Each exhaust entry is played under its own ID; nothing is played under ID 3 itself.
		if(effectType == EffectType.ExhaustSmoke){
			for(int i =0; i < _exhaustSmokes.Length;i++)
				Play(GetExhaustSmokeID(i));
			return;
		}
		
		Play(GetID(effectType));
	}
	
	public void Play(EffectType effectType, Vector3 position)
	{
		
		if(effectType == EffectType.ExhaustSmoke){
			for(int i =0; i < _exhaustSmokes.Length;i++)
				Play(GetExhaustSmokeID(i), position);
			return;
		}
		
		Play(GetID(effectType), position);
	}
	
	public void Play(EffectType effectType, Vector3 position, Quaternion rotation)
	{
		if(effectType == EffectType.ExhaustSmoke){
			for(int i =0; i < _exhaustSmokes.Length;i++)
				Play(GetExhaustSmokeID(i), position, rotation);
			return;
		}
		Play(GetID(effectType), position, rotation);
	}
	
	public void Pause(EffectType effectType)
	{
		if(effectType == EffectType.ExhaustSmoke){
			for(int i =0; i < _exhaustSmokes.Length;i++)
				Pause(GetExhaustSmokeID(i));
			return;
		}
		Pause(GetID(effectType));
	}
	
	public void Stop(EffectType effectType)
	{
		if(effectType == EffectType.ExhaustSmoke)
		{
			for(int i =0; i < _exhaustSmokes.Length;i++)
				Stop(GetExhaustSmokeID(i));
			return;
		}
		Stop(GetID(effectType));
	}
	
	protected override void Instantiation()
	{
		// Collision handlers left unassigned are skipped, so their IDs are never registered.
		if(_collisionHit != null)
			Add(GetID(EffectType.CollisionHit), _collisionHit);

		if(_collisionCriticalHit != null)
			Add(GetID(EffectType.CollisionCriticalHit), _collisionCriticalHit);

		if(_collisionLooping != null)
			Add(GetID(EffectType.CollisionLooping), _collisionLooping);

		if(_exhaustSmokes != null)
		{
			for(int i=0;i < _exhaustSmokes.Length;i++)
			{
				Add(GetExhaustSmokeID(i), _exhaustSmokes[i]);
			}
		}
    }

	protected int GetExhaustSmokeID(int i)
	{
		// The ID is 3 + 10 + i, so exhausts 0, 1 and 2 get 13, 14 and 15; the enum cast and GetID
		// only pass the int through.
		return GetID((EffectType)((int)EffectType.ExhaustSmoke + (BaseExhaustID + i)));
    }

	protected EffectType GetEffectType(int id)
	{
		// Inverse of GetID; IDs built for exhausts give enum values with no name.
		return (EffectType)id;
    }
	
	protected int GetID(EffectType effectType)
	{
		return (int)effectType;
    }
}
