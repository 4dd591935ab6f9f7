/*
 * Runs a step-by-step shooting tutorial over six pages when a loaded scene is named Mission2;
 * otherwise it stays idle apart from a progress report at Start. Calls to the public step methods
 * advance it. NormalShot shows page 1 and starts a 5 s radar wait, after which page 2 appears and
 * a 5 s enemy wait begins, followed by the power-up page. SpecialShot and RepairTank advance to
 * pages 4 and 5, and a final 5 s wait completes the mission through MissionEvents. Update drives
 * the waits by calling the waiting step again each frame until its timer runs out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel;

public class NewShootingTutorial : MonoBehaviour
{
  public GameObject[] Pages;
  public GameObject SkipTutorial;
  private bool radarCheck;
  private float radarTimer = 5f;
  private bool enemyCheck;
  private float enemyTimer = 5f;
  private bool completeCheck;
  private float completeTimer = 5f;
  private bool firstShot = true;
  private bool firstSpecial = true;
  private bool firstRepair = true;
  /// <summary>
  /// Gates Update and every step method; it is set only when Mission2 is loaded and is cleared by
  /// SkipMission.
  /// </summary>
  private bool check;
  private Mission mission;

  /// <summary>
  /// Requires at least six pages; all of them start hidden.
  /// </summary>
  private void Awake()
  {
    this.Pages[0].SetActive(false);
    this.Pages[1].SetActive(false);
    this.Pages[2].SetActive(false);
    this.Pages[3].SetActive(false);
    this.Pages[4].SetActive(false);
    this.Pages[5].SetActive(false);
  }

  public void DisableMenu()
  {
    this.Pages[0].SetActive(false);
    this.Pages[1].SetActive(false);
    this.Pages[2].SetActive(false);
    this.Pages[3].SetActive(false);
    this.Pages[4].SetActive(false);
    this.Pages[5].SetActive(false);
  }

  public void SkipMission()
  {
    // Clearing check stops Update and all steps, so no pending wait can complete the mission
    // afterwards.
    this.DisableMenu();
    this.check = false;
    MissionEvents.SkipMission();
  }

  private void Start()
  {
    this.check = false;
    if (SceneManager.sceneCount <= 0)
      return;
    // The last scene loaded: the mission's, the fifth of a mission's scene set.
    UnityCallSDK.U3dCallSDKGameProgress("", SceneManager.GetSceneAt(SceneManager.sceneCount - 1).name, null, null, null);
    for (int sceneIndex = 0; sceneIndex < SceneManager.sceneCount; ++sceneIndex)
    {
      Scene sceneAt = SceneManager.GetSceneAt(sceneIndex);
      Debug.Log("Scene is " + sceneAt.name);
      if (sceneAt.name == "Mission2")
      {
        GUIInputController.Instance.TurnOffByName("MissionObjectives");
        GUIInputController.Instance.TurnOffByName("Status");
        GUIInputController.Instance.TurnOffByName("NewControls/Power-Ups");
        GUIInputController.Instance.TurnOffByName("NewControls/Pauze");
        GUIInputController.Instance.TurnOffByName("NewControls/Targetting/MissionTimeBG");
        // If either power count exceeds 1, both grow by one; for example, Flamethrower 3 and
        // Repair 0 become 4 and 1. Otherwise ResetCount sets both to 1.
        if (Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] > 1 || Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] > 1)
        {
          ++Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair];
          ++Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower];
        }
        else
          this.ResetCount();
        this.SkipTutorial.SetActive(true);
        this.Pages[0].SetActive(true);
        this.check = true;
      }
    }
  }

  /// <summary>
  /// Each flagged step is called again every frame with its timer reduced, and the step clears its
  /// flag once its timer reaches 0. Timers are never reset, so each wait runs only once per
  /// component.
  /// </summary>
  private void Update()
  {
    if (!this.check)
      return;
    if (this.radarCheck)
    {
      this.radarTimer -= Time.deltaTime;
      this.FollowRadar();
    }
    if (this.enemyCheck)
    {
      this.enemyTimer -= Time.deltaTime;
      this.DestroyEnemy();
    }
    if (!this.completeCheck)
      return;
    this.completeTimer -= Time.deltaTime;
    this.LevelCompleted();
  }

  public void NormalShot()
  {
    // firstShot, firstSpecial and firstRepair let each of these steps run only once.
    if (!this.check || !this.firstShot)
      return;
    GUIInputController.Instance.TurnOnByName("NewControls/Fire");
    this.Pages[0].SetActive(false);
    this.Pages[1].SetActive(true);
    this.FollowRadar();
    this.firstShot = false;
  }

  public void FollowRadar()
  {
    if (!this.check)
      return;
    this.radarCheck = true;
    if (this.radarTimer > 0f)
      return;
    this.Pages[1].SetActive(false);
    this.Pages[2].SetActive(true);
    this.DestroyEnemy();
    this.radarCheck = false;
  }

  public void DestroyEnemy()
  {
    if (!this.check)
      return;
    this.enemyCheck = true;
    if (this.enemyTimer > 0f)
      return;
    // Fire is hidden and the power-ups are shown without Repair; SpecialShot turns Fire, Status
    // and Repair back on.
    GUIInputController.Instance.TurnOffByName("NewControls/Fire");
    GUIInputController.Instance.TurnOnByName("NewControls/Power-Ups");
    GUIInputController.Instance.TurnOffByName("NewControls/Power-Ups/Repair");
    this.Pages[2].SetActive(false);
    this.Pages[3].SetActive(true);
    this.enemyCheck = false;
  }

  public void SpecialShot()
  {
    if (!this.check || !this.firstSpecial)
      return;
    GUIInputController.Instance.TurnOnByName("NewControls/Fire");
    GUIInputController.Instance.TurnOnByName("Status");
    GUIInputController.Instance.TurnOnByName("NewControls/Power-Ups/Repair");
    this.Pages[3].SetActive(false);
    this.Pages[4].SetActive(true);
    this.firstSpecial = false;
  }

  public void RepairTank()
  {
    if (!this.check || !this.firstRepair)
      return;
    this.Pages[4].SetActive(false);
    this.Pages[5].SetActive(true);
    // Starts the 5 s completion wait; Update keeps calling LevelCompleted until the wait finishes.
    this.LevelCompleted();
    this.firstRepair = false;
  }

  public void LevelCompleted()
  {
    if (!this.check)
      return;
    this.completeCheck = true;
    if (this.completeTimer > 0f)
      return;
    this.Pages[5].SetActive(false);
    MissionEvents.ExternalCompleteMission();
    this.completeCheck = false;
  }

  private void ResetCount()
  {
    Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] = 1;
    Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] = 1;
  }
}
