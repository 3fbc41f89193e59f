/*
 * Shows one robot on the battlefield. It builds a model from the settings asset by element and
 * type, keeps a UI overlay pinned to the model on screen, and drives the selection markers, health
 * bar, vulnerability bar and floating damage and heal numbers. BattleFieldManager drives it, and
 * UpdateByRobotData must run first because it sets robotData, the model, its animator and the
 * selection marker that the other methods use. A click is forwarded to the manager only while the
 * robot is marked as a target, and holding the pointer opens a statistics popup. OnTurn reads this
 * robot's actions from the current battle data, and the health-bar update that follows triggers
 * the damage, death and revive animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Battle;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleRobot : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	public RobotBattleData RobotData
	{
		get
		{
			return this.robotData;
		}
	}

	public bool IsMyRobot
	{
		get
		{
			return this.robotData.TeamId == BattleController.Instance.CurrentBattleData.MyTeamId;
		}
	}

	public bool IsSelectedRobot
	{
		get
		{
			return this.isSelectedRobot;
		}
	}

	/// <summary>
	/// Written by both mark methods, so the last mark call wins and clearing either mark clears
	/// interactivity.
	/// </summary>
	public bool IsInteractible { get; private set; }

	public bool IsSelectedTargetRobot { get; private set; }

	/// <summary>
	/// Home anchor that RestoryParrent returns the robot to after a swap.
	/// </summary>
	public Transform MainParent { get; set; }

	/// <summary>
	/// Fires OnLongClick once the pointer has been held for longClickTime, then stops the timer so
	/// a long hold fires it only once.
	/// </summary>
	private void Update()
	{
		if (this.longClickTimerWork)
		{
			this.longClickTimer += Time.deltaTime;
			if (this.longClickTimer >= this.longClickTime)
			{
				this.longClickTimerWork = false;
				this.longClickTimer = 0f;
				this.OnLongClick();
			}
		}
		// Maps the model's world position through the main camera into the viewport, then through
		// the UI camera into screen space and into canvas-local space, so the overlay tracks the
		// 3D model every frame.
		Vector3 screenPoint = ScreensManager.Instance.uiCamera.ViewportToScreenPoint(Camera.main.WorldToViewportPoint(this.modelRoot.position));
		screenPoint.z = 0f;
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(ScreensManager.Instance.WorkingCanvas.transform as RectTransform, screenPoint, ScreensManager.Instance.uiCamera, out localPoint);
		this.rootUI.localPosition = localPoint;
	}

	/// <summary>
	/// The bar ratio is Charge / MaxCharge clamped to 0..1, so charge 30 of 120 gives 0.25.
	/// </summary>
	private void UpdateHealthBar()
	{
		float lineScale = (float)this.robotData.Charge / this.robotData.MaxCharge;
		lineScale = Mathf.Clamp(lineScale, 0f, 1f);
		Vector3 localScale = this.healthBar.transform.localScale;
		// A hidden bar is shown again, with the revive animation, once charge is back above zero.
		// In swap mode the bars of the other team stay hidden.
		if (!this.allhealthBar.gameObject.activeSelf && lineScale > 0f && (!BattleController.Instance.CurrentBattleData.IsSwap || this.robotData.TeamId == BattleController.Instance.CurrentBattleData.MyTeamId))
		{
			this.allhealthBar.gameObject.SetActive(true);
			this.DoUnDeath();
		}
		else if (BattleController.Instance.CurrentBattleData.IsSwap && this.robotData.TeamId != BattleController.Instance.CurrentBattleData.MyTeamId)
		{
			this.allhealthBar.gameObject.SetActive(false);
		}
		// The previous scale is compared before it is overwritten below, so a shrinking bar plays
		// the damage animation and reaching zero also plays the death animation.
		if (localScale.x > lineScale)
		{
			Debug.Log("scale.x > lineScale");
			this.DoDamage();
			if (lineScale <= 0f)
			{
				this.allhealthBar.gameObject.SetActive(false);
				this.DoDeath();
			}
		}
		localScale.x = lineScale;
		this.healthBar.transform.localScale = localScale;
	}

	/// <summary>
	/// Each call creates a model and tints the blurred textures by side. The selection marker is
	/// created only on the first call.
	/// </summary>
	public void UpdateByRobotData(RobotBattleData data, bool isOur = true, bool isHologram = false)
	{
		this.robotData = data;
		this.modelObject = this.CreateModel();
		this.innerAnimator = this.modelObject.GetComponentInChildren<Animator>();
		if (isHologram)
		{
			Material robotHologramMaterial = this.robotSettings.GetRobotHologramMaterial(this.robotData.Element, this.robotData.RobotType);
			SwitchMaterial.DoMaterialsSwitchStatic(this.modelObject.transform, robotHologramMaterial);
		}
		this.localCanvas.worldCamera = ScreensManager.Instance.uiCamera;
		foreach (Image image in this.TexturesWithBlur)
		{
			image.color = (isOur ? this.ourColor : this.opponentColor);
		}
		this.SetupSelection();
	}

	private GameObject CreateModel()
	{
		GameObject robotModel = this.robotSettings.GetRobotModel(this.robotData.Element, this.robotData.RobotType);
		GameObject model = UnityEngine.Object.Instantiate<GameObject>(robotModel);
		model.transform.SetParent(this.modelRoot, false);
		model.transform.localScale = Vector3.one;
		return model;
	}

	/// <summary>
	/// Clicks are ignored unless ShowTargets marked this robot.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		if (!this.IsInteractible)
		{
			return;
		}
		BattleFieldManager.Instance.OnRobotClick(this);
	}

	public void SetIsSelectedRobot(bool value)
	{
		this.isSelectedRobot = value;
		this.selection.SetActiveSelection(value);
	}

	public void MarkAsEnemyTarget(bool value)
	{
		this.IsInteractible = value;
		this.selection.SetEnemySelection(value);
	}

	public void MarkAsAllyTarget(bool value)
	{
		this.IsInteractible = value;
		this.selection.SetAllySelection(value);
	}

	public void SetIsSelectedTargetRobot(bool value)
	{
		this.IsSelectedTargetRobot = value;
		this.selection.SetTargetSelection(value);
	}

	/// <summary>
	/// A dead robot hides its vulnerability bar whatever isVisible is. Otherwise the slider is
	/// moved under the root for the matching level, with its local y zeroed and x kept.
	/// </summary>
	public void ShowVulnerability(bool isVisible, EVulnIndexType vulnerability)
	{
		if (this.robotData.Charge <= 0)
		{
			this.vulnerabilityRoot.SetActive(false);
			return;
		}
		BattleRobot.VulnerabilityBarPos vulnerabilityBarPos = this.vulnerabilityPositions.Find((BattleRobot.VulnerabilityBarPos x) => x.vulnerabilityLevel == vulnerability);
		this.vulnerabilityRoot.SetActive(isVisible);
		this.vulnerabilitySlider.transform.SetParent(vulnerabilityBarPos.vulnerabilityBarRoot.transform);
		Vector3 localPosition = this.vulnerabilitySlider.transform.localPosition;
		localPosition.y = 0f;
		this.vulnerabilitySlider.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Pressing starts the long-press timer. Releasing the pointer or leaving the robot cancels it.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		this.longClickTimer = 0f;
		this.longClickTimerWork = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		this.longClickTimer = 0f;
		this.longClickTimerWork = false;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		this.longClickTimer = 0f;
		this.longClickTimerWork = false;
	}

	/// <summary>
	/// The second argument tells the popup whether the robot belongs to the local peer. The target
	/// highlight stays on while the popup is open, and its callback clears it.
	/// </summary>
	private void OnLongClick()
	{
		ScreensManager.ShowRobotBattleStatisticsPopup(this.robotData, this.robotData.PeerId == BattleController.Instance.CurrentBattleData.MyPeerId, delegate(bool x)
		{
			this.SetIsSelectedTargetRobot(false);
		});
		this.SetIsSelectedTargetRobot(true);
	}

	public void OnShot()
	{
		this.DoAttack();
	}

	/// <summary>
	/// Handles only actions whose RobotId is this robot. Non-buff damage effects show a negated
	/// value, and heal effects choose the sign format from the value. Each listed effect type then
	/// plays its animation on this robot, and the health bar is refreshed last.
	/// </summary>
	public void OnTurn()
	{
		foreach (ActionBattleData actionBattleData in from x in BattleController.Instance.CurrentBattleData.Actions
		where x.RobotId == this.robotData.RobotId
		select x)
		{
			foreach (EffectActionBattleData effectActionBattleData in actionBattleData.Effects)
			{
				if (!effectActionBattleData.isBuff)
				{
					switch (effectActionBattleData.EffectType)
					{
					case EUpgradeType.dmg:
					case EUpgradeType.dmg2:
					case EUpgradeType.dmg3:
					case EUpgradeType.secondShot:
						this.valuesUI.AddValue(-effectActionBattleData.Value, "-{0:0.##}");
						break;
					case EUpgradeType.heal:
					case EUpgradeType.healAftDmg:
						this.valuesUI.AddValue(effectActionBattleData.Value, (effectActionBattleData.Value >= 0f) ? "+{0:0.##}" : "-{0:0.##}");
						break;
					}
				}
			}
			if (actionBattleData.EffectTypes != null)
			{
				foreach (EUpgradeType effectType in actionBattleData.EffectTypes)
				{
					AnimationBattleController.Instance.PlayEffect(actionBattleData.SkillId, effectType, null, new BattleRobot[]
					{
						this
					});
				}
			}
		}
		this.UpdateHealthBar();
	}

	/// <summary>
	/// DoInactive and DoActive toggle the model animator's "isOpen" flag.
	/// </summary>
	private void DoInactive()
	{
		this.isOpen = false;
		this.innerAnimator.SetBool("isOpen", this.isOpen);
	}

	private void DoActive()
	{
		this.isOpen = true;
		this.innerAnimator.SetBool("isOpen", this.isOpen);
	}

	/// <summary>
	/// Plays the SK_Might inAtk effect with this robot as the source and triggers the model's
	/// attack animation.
	/// </summary>
	private void DoAttack()
	{
		AnimationBattleController.Instance.PlayEffect(ESkillTreeNodeId.SK_Might.ToString(), EUpgradeType.inAtk, this, null);
		this.innerAnimator.SetTrigger("isAttack");
	}

	private void DoDamage()
	{
		this.animator.Play("DamageRobotAnim");
	}

	private void DoDeath()
	{
		this.animator.Play("Death");
		this.innerAnimator.SetBool("isDeath", true);
	}

	private void DoUnDeath()
	{
		this.animator.Play("UnDeath");
		this.innerAnimator.SetBool("isDeath", false);
	}

	/// <summary>
	/// Polls every frame until layer 0 of the model animator is in the named state, then runs the
	/// action once.
	/// </summary>
	private IEnumerator ActionByAnimationState(BattleRobot.ActionAnimationStateObject parameters)
	{
		while (!this.innerAnimator.GetCurrentAnimatorStateInfo(0).IsName(parameters.stateName))
		{
			yield return null;
		}
		parameters.action();
		yield break;
	}

	/// <summary>
	/// Shows the shot particles for 1.5 seconds.
	/// </summary>
	private IEnumerator CoroutineShot()
	{
		this.ParticleShot.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		this.ParticleShot.SetActive(false);
		yield break;
	}

	public void RestoryParrent()
	{
		if (base.transform.parent != this.MainParent)
		{
			base.transform.SetParent(this.MainParent, false);
			base.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Creates the marker once as a child one unit below the robot, named with the robot id.
	/// </summary>
	private void SetupSelection()
	{
		if (this.selection == null)
		{
			this.selection = UnityEngine.Object.Instantiate<SelectionMarker>(this.prefab, base.gameObject.transform);
			this.selection.name = string.Format("Selection_{0}", this.RobotData.RobotId);
			this.selection.transform.localPosition = new Vector3(0f, -1f, 0f);
		}
	}

	[SerializeField]
	private Transform modelRoot;

	[SerializeField]
	private BattleRobotData robotSettings;

	[SerializeField]
	private SelectionMarker prefab;

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private Canvas localCanvas;

	[SerializeField]
	private Transform rootUI;

	[SerializeField]
	private GameObject vulnerabilityRoot;

	[SerializeField]
	private GameObject vulnerabilitySlider;

	[SerializeField]
	private GameObject healthBar;

	[SerializeField]
	private Transform allhealthBar;

	[SerializeField]
	private FloatingValuesMgr valuesUI;

	[SerializeField]
	private Color ourColor;

	[SerializeField]
	private Color opponentColor;

	[SerializeField]
	private Image[] TexturesWithBlur;

	[SerializeField]
	private GameObject ParticleShot;

	[SerializeField]
	private float MinSpeedAnimation = 0.9f;

	[SerializeField]
	private float MaxSpeedAnimation = 1.1f;

	private bool isOpen;

	private Animator innerAnimator;

	private GameObject modelObject;

	/// <summary>
	/// One entry per vulnerability level. ShowVulnerability looks up the entry that matches the
	/// level.
	/// </summary>
	[SerializeField]
	private List<BattleRobot.VulnerabilityBarPos> vulnerabilityPositions;

	private RobotBattleData robotData;

	private bool isSelectedRobot;

	/// <summary>
	/// Long-press threshold in seconds.
	/// </summary>
	private float longClickTime = 0.5f;

	private float longClickTimer;

	private bool longClickTimerWork;

	private Transform saveParentHealthBar;

	private SelectionMarker selection;

	/// <summary>
	/// Pairs an animator state name with the action that ActionByAnimationState runs when that
	/// state is reached.
	/// </summary>
	private class ActionAnimationStateObject
	{
		public ActionAnimationStateObject(string stateName, Action action)
		{
			this.stateName = stateName;
			this.action = action;
		}

		public string stateName;

		public Action action;
	}

	/// <summary>
	/// Serializable so the level-to-position pairs can be set in the Inspector.
	/// </summary>
	[Serializable]
	private class VulnerabilityBarPos
	{
		public EVulnIndexType vulnerabilityLevel;

		public GameObject vulnerabilityBarRoot;
	}
}
