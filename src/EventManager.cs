/*
 * Lets game systems signal each other through static events: each method forwards its arguments to
 * the matching On... event, and nothing happens when no handler is attached. The Request...
 * methods return a handler's answer, or 1 and null when nobody answers. The control setters first
 * write the choice to the Account singleton, so an Account must exist before they run. The events
 * are static, so subscribers stay attached until they unsubscribe themselves, as EnemyTankAI does
 * in OnDisable.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;
using WelbeVel;

/// <summary>
/// Static relay of game events: each method raises its On... event when a handler is attached.
/// </summary>
public static class EventManager
{
    /// <summary>
    /// Event is the no-argument signature; GenericDelegate carries one or two values, and
    /// ReturnDelegate answers a query that takes no argument.
    /// </summary>
    public delegate void Event();
    public delegate void GenericDelegate<T>(T item);
    public delegate void GenericDelegate<T, U>(T item, U value);
    public delegate T ReturnDelegate<T>();
    /// <summary>
    /// GenericReturnDelegate maps a requested item to a result; the spawning requests use it to
    /// hand a prefab in and get an instance back.
    /// </summary>
    public delegate R GenericReturnDelegate<T, R>(T item);
    public delegate void ObjectiveTimeLimitDelegate(float timeLimit, float remainingTime, string objectiveDescription);

    #region Mission flow
    public static event GenericDelegate<int> OnSetCampaign;
    public static void SetCampain(int value)
    {
        // The null check matters because invoking an event with no subscribers throws a
        // NullReferenceException; each raiser below repeats it, so raising with nobody listening
        // is a no-op.
        if (OnSetCampaign != null)
        {
            OnSetCampaign(value);
        }
    }

    public static event GenericDelegate<int> OnSetMission;
    public static void SetMission(int value)
    {
        if (OnSetMission != null)
        {
            OnSetMission(value);
        }
    }

    public static event GenericDelegate<int> OnSetSpecialMission;
    public static void SetSpecialMission(int value)
    {
        if (OnSetSpecialMission != null)
        {
            OnSetSpecialMission(value);
        }
    }

    /// <summary>
    /// The value is a Behavior Designer SharedInt, which is why BehaviorDesigner.Runtime is
    /// imported.
    /// </summary>
    public static event GenericDelegate<SharedInt> OnSetDifficulty;
    public static void SetDifficulty(SharedInt value)
    {
        if (OnSetDifficulty != null)
        {
            OnSetDifficulty(value);
        }
    }

    public static event Event OnLoadNextMission;
    public static void LoadNextMission()
    {
        if (OnLoadNextMission != null)
        {
            OnLoadNextMission();
        }
    }

    public static event Event OnRestartMission;
    public static void RestartMission()
    {
        if (OnRestartMission != null)
        {
            OnRestartMission();
        }
    }

    public static event Event OnRestartEndless;
    public static void RestartEndless()
    {
        if (OnRestartEndless != null)
        {
            OnRestartEndless();
        }
    }

    public static event Event OnLoadMenu;
    public static void LoadMenu()
    {
        if (OnLoadMenu != null)
        {
            OnLoadMenu();
        }
    }

    public static event Event OnMissionComplete;
    public static void MissionComplete()
    {
        if (OnMissionComplete != null)
        {
            OnMissionComplete();
        }
    }

    public static event Event OnDifficultyCompleted;
    public static void DifficultyCompleted()
    {
        if (OnDifficultyCompleted != null)
        {
            OnDifficultyCompleted();
        }
    }

    /// <summary>
    /// The enemy stat multiplier of the running mission; 1 when nothing answers.
    /// </summary>
    public static event ReturnDelegate<float> OnRequestDifficulty;
    public static float RequestDifficulty()
    {
        // With several handlers attached, the caller gets the value of the last one invoked.
        // EnemyTankAI multiplies its MaxHealth and its guns' damage by this, so a modifier of 1.5
        // turns 100 health into 150.
        return OnRequestDifficulty != null ? OnRequestDifficulty() : 1f;
    }

    public static event ObjectiveTimeLimitDelegate OnSetObjectiveTimeLimit;
    /// <summary>
    /// The limit and the remaining time travel together so a listener can show both;
    /// HideObjectiveTimeLimit takes the display down again.
    /// </summary>
    public static void SetObjectiveTimeLimit(float timeLimit, float remainingTime, string objectiveDescription)
    {
        if (OnSetObjectiveTimeLimit != null)
        {
            OnSetObjectiveTimeLimit(timeLimit, remainingTime, objectiveDescription);
        }
    }

    public static event Event OnHideObjectiveTimeLimit;
    public static void HideObjectiveTimeLimit()
    {
        if (OnHideObjectiveTimeLimit != null)
        {
            OnHideObjectiveTimeLimit();
        }
    }
    #endregion

    #region Combat
    public static event GenericDelegate<Transform> OnRegisterPlayer;
    /// <summary>
    /// Only enemy tanks enabled at this moment hear it and take player as their target; tanks that
    /// start later look for the Player in the scene themselves.
    /// </summary>
    public static void RegisterPlayer(Transform player)
    {
        if (OnRegisterPlayer != null)
        {
            OnRegisterPlayer(player);
        }
    }

    public static event Event OnPlayerKilled;
    public static void PlayerKilled()
    {
        if (OnPlayerKilled != null)
        {
            OnPlayerKilled();
        }
    }

    public static event GenericDelegate<Transform> OnEnemyKilled;
    /// <summary>
    /// EnemyTankAI raises this from its death handler with its own transform, then raises
    /// DropPickup at the same position.
    /// </summary>
    public static void EnemyKilled(Transform item)
    {
        if (OnEnemyKilled != null)
        {
            OnEnemyKilled(item);
        }
    }

    public static event GenericDelegate<Transform> OnAllyKilled;
    public static void AllyKilled(Transform item)
    {
        if (OnAllyKilled != null)
        {
            OnAllyKilled(item);
        }
    }

    public static event Event OnEmergencyRepairShip;
    public static void EmergencyRepairShip()
    {
        if (OnEmergencyRepairShip != null)
        {
            OnEmergencyRepairShip();
        }
    }

    public static event GenericDelegate<float> OnGunsFired;
    public static void GunsFired(float intensity)
    {
        if (OnGunsFired != null)
        {
            OnGunsFired(intensity);
        }
    }

    public static event GenericDelegate<PickupType, float> OnPickup;
    public static void Pickup(PickupType type, float amount)
    {
        if (OnPickup != null)
        {
            OnPickup(type, amount);
        }
    }

    public static event GenericDelegate<Vector3> OnDropPickup;
    /// <summary>
    /// Only a handler decides whether a crate appears; with none attached, a dead tank drops
    /// nothing.
    /// </summary>
    public static void DropPickup(Vector3 position)
    {
        if (OnDropPickup != null)
        {
            OnDropPickup(position);
        }
    }

    public static event GenericDelegate<SpecialType, int> OnSpecialClick;
    public static void SpecialClicked(SpecialType type, int amount)
    {
        if (OnSpecialClick != null)
        {
            OnSpecialClick(type, amount);
        }
    }

    public static event GenericDelegate<SpecialType, int> OnSpecialUsed;
    public static void SpecialUsed(SpecialType type, int amount)
    {
        if (OnSpecialUsed != null)
        {
            OnSpecialUsed(type, amount);
        }
    }
    #endregion

    #region Spawning
    /// <summary>
    /// The spawned copy of item, or null when no spawner answers.
    /// </summary>
    public static event GenericReturnDelegate<GameObject, GameObject> OnRequestSpawnProjectile;
    public static GameObject RequestSpawnProjectile(GameObject item)
    {
        // Fireable.Fire sets the position and rotation of the returned object at once, so a
        // spawner must be subscribed before any weapon fires.
        return OnRequestSpawnProjectile != null ? OnRequestSpawnProjectile(item) : null;
    }

    public static event GenericDelegate<GameObject> OnDespawnProjectile;
    public static void DespawnProjectile(GameObject item)
    {
        if (OnDespawnProjectile != null)
        {
            OnDespawnProjectile(item);
        }
    }

    public static event GenericReturnDelegate<GameObject, GameObject> OnRequestEnemy;
    public static GameObject RequestEnemy(GameObject item)
    {
        // Like the projectile request, this returns null when no handler is attached, and the last
        // handler's result when there are several.
        return OnRequestEnemy != null ? OnRequestEnemy(item) : null;
    }

    public static event GenericDelegate<Transform> OnShipRecycle;
    public static void ShipRecycle(Transform item)
    {
        if (OnShipRecycle != null)
        {
            OnShipRecycle(item);
        }
    }
    #endregion

    #region Endless
    public static event GenericDelegate<int> OnWaveStart;
    /// <summary>
    /// The wave number is passed unchanged to OnWaveStart, OnWaveClear and OnWaveFailed; the two
    /// animation-finished events carry no number.
    /// </summary>
    public static void WaveStart(int wave)
    {
        if (OnWaveStart != null)
        {
            OnWaveStart(wave);
        }
    }

    public static event GenericDelegate<int> OnWaveClear;
    public static void WaveClear(int wave)
    {
        if (OnWaveClear != null)
        {
            OnWaveClear(wave);
        }
    }

    public static event GenericDelegate<int> OnWaveFailed;
    public static void WaveFailed(int wave)
    {
        if (OnWaveFailed != null)
        {
            OnWaveFailed(wave);
        }
    }

    public static event Event OnWaveClearAnimationFinished;
    public static void WaveClearAnimationFinished()
    {
        if (OnWaveClearAnimationFinished != null)
        {
            OnWaveClearAnimationFinished();
        }
    }

    public static event Event OnWaveFailAnimationFinished;
    public static void WaveFailAnimationFinished()
    {
        if (OnWaveFailAnimationFinished != null)
        {
            OnWaveFailAnimationFinished();
        }
    }
    #endregion

    #region Controls
    /// <summary>
    /// The choice is kept on the account, where the controls menu and GetCameraControl read it.
    /// </summary>
    public static event GenericDelegate<int> OnSetCameraControl;
    public static void SetCameraControl(int control)
    {
        // The Account setter saves the value to PlayerPrefs but does not raise Account.OnChanged.
        // The int is cast without a range check, so 1 becomes Touch and a value outside
        // ControlType is stored as it is.
        Singleton<Account>.Instance.RotateControls = (ControlType)control;
        if (OnSetCameraControl != null)
        {
            OnSetCameraControl(control);
        }
    }

    /// <summary>
    /// Calls back at once with the current camera control (the account's RotateControls).
    /// </summary>
    public static void GetCameraControl(GenericDelegate<int> callback)
    {
        // This answers synchronously from the account and raises no event, so the callback runs
        // before this method returns.
        callback((int)Singleton<Account>.Instance.RotateControls);
    }

    public static event GenericDelegate<int> OnSetMovementControl;
    public static void SetMovementControl(int control)
    {
        // The choice is stored as a ThrottleType (0 Paddels, 1 Joystick) and saved by the Account
        // setter before listeners hear it.
        Singleton<Account>.Instance.MovementControls = (ThrottleType)control;
        if (OnSetMovementControl != null)
        {
            OnSetMovementControl(control);
        }
    }

    public static event GenericDelegate<bool> OnToggleTargeting;
    public static void ToggleTargeting(bool value)
    {
        if (OnToggleTargeting != null)
        {
            OnToggleTargeting(value);
        }
    }

    public static event GenericDelegate<float> OnUpdateSteeringInput;
    public static void UpdateSteeringInput(float value)
    {
        if (OnUpdateSteeringInput != null)
        {
            OnUpdateSteeringInput(value);
        }
    }

    public static event GenericDelegate<float> OnUpdateThrottleInput;
    public static void UpdateThrottleInput(float value)
    {
        if (OnUpdateThrottleInput != null)
        {
            OnUpdateThrottleInput(value);
        }
    }

    public static event Event OnZoomInput;
    public static void ZoomInput()
    {
        if (OnZoomInput != null)
        {
            OnZoomInput();
        }
    }
    #endregion
}
