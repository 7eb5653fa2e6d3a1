/*
 * Opens and closes an area panel, showing a stage map beside a detail panel for the chosen stage.
 * GetRoutineCommand swaps the map's stage and routes stage clicks to OnShowStageDetail. It then
 * runs glow, background-fade, map-show and cover tweens, waiting on some and letting others run
 * alongside, and finally sets actionShow to Run. A click outside while in Run stops the coroutines
 * on this object and the map, then plays GetRoutineHide. That routine reverses the tweens over 0.2
 * seconds, fires onFinish and deactivates the panel. OnClickButtonPlay starts a game for whichever
 * stageInfo the detail panel last showed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AreaController : MonoBehaviour 
{
	/// <summary>
	/// Settings for one show: the prefab goes to the map's stage change, and duration is used only
	/// for the background fade.
	/// </summary>
	[System.Serializable]
	public class CommandShow
	{
		public StageManager prefabStageManager;
		public float duration;
	}

	public class CommandShowDetail
	{
		public StageInfo stageInfo;
		/// <summary>
		/// Stores the stage on the controller before animating, so OnClickButtonPlay always uses
		/// the stage whose detail was shown last; then waits while the detail panel fills in and
		/// grows to full width over 0.1 seconds.
		/// </summary>
		public IEnumerator GetRoutine(AreaController target)
		{
			target.stageInfo = this.stageInfo;

            AreaDetailController.CommandShow cmdDetailShow = new AreaDetailController.CommandShow();
            cmdDetailShow.duration = 0.1f;
            cmdDetailShow.toScaleX = 1f;
            cmdDetailShow.stageInfo = this.stageInfo;
            yield return target.detail.StartCoroutine( target.detail.GetRoutineCommand(cmdDetailShow) );
		}
	}


	public class CommandChangeBackgroundAlpha
	{
		public float toAlpha;
		public float duration;
		public IEnumerator GetRoutine(AreaController target)
		{
			// Only alpha is tweened; RGB stays as it was at the start. t grows by
			// deltaTime/duration after each frame, so a 0.5 s fade at 60 fps takes about 30
			// frames. SmoothStep clamps t, so the final frame lands exactly on toAlpha even when t
			// passes 1.
			Color fromColor = target.imageBackground.color;
			Color color = fromColor;
			float t = 0;
			while (t < 1)
			{
				yield return null;
				t += Time.deltaTime / duration;

				color.a = Mathf.SmoothStep(fromColor.a, toAlpha, t);
				target.imageBackground.color = color;
			}
		}
	}


	[System.Serializable]
	public class ActionShow
	{
		/// <summary>
		/// A new instance starts at None. GetRoutineCommand sets Run once the show finishes, and
		/// GetRoutineHide sets End; only Run lets OnClickOutside start a hide.
		/// </summary>
		public enum State
		{
			None,
			Begin,
			Run,
			End,
			Stop,
		}

		/// <summary>
		/// Called once by GetRoutineHide after the hide tweens have had their 0.2 seconds.
		/// </summary>
		public System.Action onFinish;
		public State state;
	}

	[Header("[Settings]")]
	public Image imageBackground;
	public RectTransform rectTransformArea;
	public AreaDetailController detail;
	public AreaMapController map;

	[Header("[Variables]")]
	public StageInfo stageInfo;
	public ActionShow actionShow;
	

	/// <summary>
	/// Puts the panel in the state the show tweens start from: detail collapsed to zero width,
	/// background fully transparent, object inactive.
	/// </summary>
	public void Initialize()
	{
		this.detail.Initialize();
		Color color = this.imageBackground.color;
		color.a = 0f;
		this.imageBackground.color = color;
		this.gameObject.SetActive (false);
	}

    public IEnumerator GetRoutineCommand(AreaController.CommandShow cmd)
	{
		// A fresh ActionShow puts the state back to None, so outside clicks are ignored until this
		// show completes; it also drops any onFinish set on the previous one.
		this.actionShow = new ActionShow();
		AreaMapController.CommandInitialize cmdMapInit = new AreaMapController.CommandInitialize();
		this.StartCoroutine (cmdMapInit.GetRoutine(map));

		AreaMapController.CommandChange cmdMapChange = new AreaMapController.CommandChange();
        cmdMapChange.prefabStageManager = cmd.prefabStageManager;
        // Initialization runs alongside the change; the change is awaited so map.stage refers to
        // the new stage before its callbacks are hooked.
        yield return this.StartCoroutine (map.GetRoutineCommand(cmdMapChange));
		this.map.gameObject.SetActive(true);
		StageManager.CommandInit cmdStageInit = new StageManager.CommandInit();
        this.map.stage.callbacks.onClick += OnShowStageDetail;
        this.StartCoroutine( cmdStageInit.GetRoutine(this.map.stage) );
		StageManager.CommandRefresh cmdRefresh = new StageManager.CommandRefresh();
        this.StartCoroutine( cmdRefresh.GetRoutine(this.map.stage) );

		// Glow and background fade are not awaited; only the 0.3 s map show below holds the
		// sequence.
		map.StartCoroutine( map.GetRoutineCommand(new AreaMapController.CommandGlow{glowToAlpha = 0f, glowDuration = 0.4f, glowToScale = new Vector2(2, 2)}) );
		AreaController.CommandChangeBackgroundAlpha cmdChangeBgAlpha = new AreaController.CommandChangeBackgroundAlpha();
        cmdChangeBgAlpha.toAlpha = 0.5f;
        cmdChangeBgAlpha.duration = cmd.duration;
        this.StartCoroutine(cmdChangeBgAlpha.GetRoutine(this));
		yield return map.StartCoroutine( map.GetRoutineCommand(new AreaMapController.CommandShow{shadowToPosition = new Vector2(-30, -30), areaToPosition = new Vector2(10, 10), duration = 0.3f, shadowToAlpha = 0.25f}));
		
		AreaController.CommandShowDetail cmdDetailShow = new AreaController.CommandShowDetail();
		// The detail panel opens on the stage that GetStageLast returns, and it animates while the
		// cover fade is awaited.
		cmdDetailShow.stageInfo = this.map.stage.GetStageLast().stageInfo;
		this.StartCoroutine (cmdDetailShow.GetRoutine (this));
		yield return this.map.StartCoroutine (this.map.GetRoutineCommand( new AreaMapController.CommandCover{coverToAlpha = 0f, coverAlphaDuration = 0.3f}));

		this.StartCoroutine (DoActionShowDialogueMission ());
		// Set only after every awaited step, so a click outside during the show animation does
		// nothing.
		actionShow.state = ActionShow.State.Run;
	}

	private IEnumerator DoActionShowDialogueMission()
	{
		yield return null;
	}

    public void OnClickOutside()
    {
		if (this.actionShow.state == ActionShow.State.Run)
		{
			// Nulling the callbacks drops OnShowStageDetail and any other stage click handlers, so
			// the stage can no longer open details during or after the hide.
			map.stage.callbacks = null;
			// Stops the show sequence and any fades running on this object and the map, so they
			// cannot fight the hide tweens.
			this.StopAllCoroutines ();
			this.map.StopAllCoroutines ();
			this.StartCoroutine (this.GetRoutineHide());
		}
    }

	public void OnShowStageDetail(StageInfo stageInfo)
	{
		AreaController.CommandShowDetail cmdDetailShow = new AreaController.CommandShowDetail();
        cmdDetailShow.stageInfo = stageInfo;
        this.StartCoroutine (cmdDetailShow.GetRoutine (this));
	}

	public void OnClickButtonPlay()
    {
        // Compares against the cost of the stage last shown in detail; for example stamina 5
        // against cost 6 shows the popup and no request is sent.
        if (DataManager.Instance.playerData.staminaInfo.stamina >= stageInfo.staminaCost)
        {
            WebserviceHelper.Instance.StartGame((success, error, response) =>
            {
                // On failure a popup appears only when an error object came back. On success the
                // server's game id and the stage are recorded, stamina is deducted locally, music
                // fades and the GamePlay scene loads.
                if (!success)
                {
                    if (error != null) PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
                    return;
                }
                DataManager.Instance.gameId = response.gameId;
                DataManager.selectedStageId = stageInfo.id;
                DataManager.Instance.playerData.ConsumeStamina(stageInfo.staminaCost);
                AudioManager.FadeMusic(0.2f, 0);
                GameSetting.gamePlayMode = GameSetting.GamePlayMode.Endless;
                SceneLoader.LoadLevel ("GamePlay", true);
            });
        }
        else
        {
            PopupManager.Instance.CreatePopupMessage(Constant.kWarning, "Not enough stamina!", Constant.kClose, null);
        }
    }

	private IEnumerator GetRoutineHide()
	{
		actionShow.state = ActionShow.State.End;
		map.StartCoroutine (map.GetRoutineCommand (new AreaMapController.CommandShow { shadowToPosition = new Vector2 (0f, 0f), areaToPosition = new Vector2 (0f, 0f), duration = 0.2f, shadowToAlpha = 1f }));
		map.StartCoroutine (map.GetRoutineCommand (new AreaMapController.CommandGlow { glowToAlpha = 0.5f, glowDuration = 0.2f, glowToScale = new Vector2 (1f, 1f) }));
		map.StartCoroutine (map.GetRoutineCommand (new AreaMapController.CommandCover { coverToAlpha = 1f, coverAlphaDuration = 0.2f }));
		detail.StartCoroutine (detail.GetRoutineCommand (new AreaDetailController.CommandShow{ duration = 0.2f, toScaleX = 0f }));

		AreaController.CommandChangeBackgroundAlpha cmdChangeBgAlpha = new AreaController.CommandChangeBackgroundAlpha();
        cmdChangeBgAlpha.toAlpha = 0f;
        cmdChangeBgAlpha.duration = 0.2f;
        this.StartCoroutine(cmdChangeBgAlpha.GetRoutine(this));
        
		// Waits as long as the 0.2 s tweens above, so they finish before the map and panel are
		// deactivated.
		yield return new WaitForSeconds (0.2f);
		map.gameObject.SetActive (false);
		if (this.actionShow.onFinish != null) {
			this.actionShow.onFinish ();
		}
		// Cleared after onFinish; the next GetRoutineCommand creates a new one.
		this.actionShow = null;
		this.gameObject.SetActive (false);
	}
	
}
