/*
 * Steps the camera through zoom levels each time zoom input arrives, by moving the camera,
 * changing field of view and yaw limits, or both, as zoomtype selects. Init finds the GameCamera
 * on the main camera or its parent, saves its sensitivities and puts an unzoomed level-0 entry at
 * the front of each list; it runs once and must happen before any Zoom call. Zoom() advances
 * zoomLv and wraps back to 0 after the last entry, and Zoom(int) applies that level, swaps
 * sensitivities and shows or hides the scope overlay. Mission end, fail and skip events send the
 * camera back to level 0.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class CameraZoom : MonoBehaviour 
{

	#region Startup variables	
	public Targetting targetSystem;
	private float defaultRotation;
	private float defaultHeight;
	private GameCamera gameCamera;                                 //Camera controlling the scoping in and out.
	private int zoomLv;
	private float oldXSensitivity = 0.0f;
	private float oldYSensitivity = 0.0f;
	#endregion

	public ZoomType zoomtype;
	[Header("FOV Zoom")]
	public List<float> FOVValue = new List<float>();                       //This is the amount the FOV change wont the scope
	public List<Vector2> YawValue = new List<Vector2>();

	[Header("Camera Zoom")]
	public List<float> ZoomValue = new List<float>();						//This is the amount the Camera zoom while scoping
	public List<float> HeightValue = new List<float>();
	float rotationOffset = 12f;
	bool tilted;
	[Header("Zoom Sensitivity")]
	public float xSensitivity = 0.0f;
	public float ySensitivity = 0.0f;

	[Header("Scope Display")]
	public bool useScope;
	public GameObject scope;                                     //A sight graphics to use when scoping in	
	public GameObject VisionBlock;
	void Awake()
	{
		Init();
	}

	
	bool init;
	void Init()
	{
		if(!init)
		{
			gameCamera = Camera.main.transform.GetComponentInParent<GameCamera>();
			if(gameCamera == null)
			{
				gameCamera = Camera.main.transform.GetComponent<GameCamera>();
			}
			
			defaultRotation = gameCamera.transform.localRotation.x;
			defaultHeight = gameCamera.transform.localPosition.x;
			
			DisableScope();
			//save startup sesitivity values
			oldYSensitivity = gameCamera.VerticalSpeed;
			oldXSensitivity = gameCamera.HoriontalSpeed;		
			// Inserting at index 0 moves the inspector levels to 1..N, so two configured FOV
			// entries give three levels in total; the init flag stops a second insert.
			ZoomValue.Insert(0,0);
			HeightValue.Insert(0,5f);
			FOVValue.Insert(0, gameCamera.minimumFOV);
			YawValue.Insert(0,new Vector2(gameCamera.MinYawAngle, gameCamera.MaxYawAngle));
			
			Zoom(0);
			init = true;
		}
	}
	void Reset()
	{
		Init();
	}
	public void ResetZoom()
	{
		zoomLv = 0;
		Zoom(0);
	}
	public void Zoom()                           //Triggers scope whenever the Scope button is pressed.
	{  
		Init();
		// amount is the last valid index for the active type, and Hybrid counts FOVValue; with
		// three FOV entries after the insert, zoomLv goes 0, 1, 2, then back to 0. In Hybrid mode
		// ZoomValue and HeightValue are indexed with the same level, so they need at least as many
		// entries.
		int amount = zoomtype != ZoomType.MoveCamera ? FOVValue.Count-1: ZoomValue.Count-1;
		if(zoomLv < amount)
		{
			zoomLv++;
		}
		else
		{
			zoomLv = 0;
		}
		Zoom(zoomLv);
	}

	protected void Zoom(int _lv)
	{			
		if(gameCamera.targetting) gameCamera.targetting.zoomType = zoomtype;	//none until the spawned ship registers
		switch(zoomtype)
		{
		case ZoomType.MoveCamera:
			ZoomCameraType(_lv);
			break;
		case ZoomType.FieldOfView:
			ZoomFoVType(_lv);
			// The tilt offset is added when zooming in from level 0 and taken off when going back.
			if((_lv != 0) != tilted)
			{
				gameCamera.CurrentMovementRotation += (_lv != 0 ? new Vector3(-rotationOffset,0,0) : new Vector3(rotationOffset,0,0));		
				tilted = _lv != 0;
			}
			break;
		case ZoomType.Hybrid:
			ZoomCameraType(_lv);
			ZoomFoVType(_lv);
			break;
		}
				
		// Level 0 puts back the speeds saved in Init; every other level uses the inspector
		// xSensitivity and ySensitivity.
		if(_lv == 0)
		{
			gameCamera.VerticalSpeed = oldYSensitivity;
			gameCamera.HoriontalSpeed = oldXSensitivity;
		}
		else
		{
			gameCamera.VerticalSpeed = ySensitivity;
			gameCamera.HoriontalSpeed = xSensitivity;
		}

		// With useScope off, neither overlay is touched here, so both stay as DisableScope left
		// them in Init.
		if(useScope && _lv == 0)
		{
			DisableScope();
			return;
		}

		if(useScope)
		{
			EnableScope();
		}
	}
		
	void ZoomCameraType(int _lv)
	{
		// ZoomDistance changes at once, while height is tweened by DOTween from its current value
		// to the target over 0.3 seconds.
		gameCamera.ZoomDistance = ZoomValue[_lv];
		DOVirtual.Float(gameCamera.height, HeightValue[_lv], 0.3f, (a)=>{			
			gameCamera.height = a;
		});
	}

	void ZoomFoVType(int _lv)
	{
		// Field of view is tweened over 0.3 seconds, but the yaw limits switch at once to the pair
		// stored for the level.
		DOVirtual.Float(gameCamera.FieldOfView, FOVValue[_lv], 0.3f, (a)=>{			
			gameCamera.FieldOfView = a;
		});
		gameCamera.MinYawAngle = YawValue[_lv].x;
		gameCamera.MaxYawAngle = YawValue[_lv].y;
	}

	void EnableScope()
	{
		if(scope != null)
		{
			scope.SetActive(true);
		}
		if(VisionBlock != null)
		{
			VisionBlock.SetActive(true);
		}
	}
	/// <summary>
	/// Hides the scope graphic and the VisionBlock that EnableScope showed.
	/// </summary>
	void DisableScope()
	{
		if(scope != null)
		{		
			scope.SetActive(false);		
		}
		if(VisionBlock != null)
		{
			VisionBlock.SetActive(false);
		}
	}

	
	void OnEnable()
	{
		// Each subscription here is removed in OnDisable, so a disabled component no longer
		// responds to zoom input or mission events.
		EventManager.OnZoomInput += Zoom;
		MissionEvents.OnMissionComplete += ResetZoom;
		MissionEvents.OnMissionFail += ResetZoom;
		MissionEvents.OnExternalFailMission += ResetZoom;
		MissionEvents.OnExternalCompleteMission += ResetZoom;
		MissionEvents.OnSkipMission += ResetZoom;
	}
	void OnDisable()
	{
		EventManager.OnZoomInput -= Zoom;
		MissionEvents.OnMissionComplete -= ResetZoom;
		MissionEvents.OnMissionFail -= ResetZoom;
		MissionEvents.OnExternalFailMission -= ResetZoom;
		MissionEvents.OnExternalCompleteMission -= ResetZoom;
		MissionEvents.OnSkipMission -= ResetZoom;
	}

	public enum ZoomType
	{
		MoveCamera, FieldOfView, Hybrid
	}
	
}
