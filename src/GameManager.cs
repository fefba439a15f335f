using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// Central game-flow singleton: starts and stops a run, handles continues, pause and end of game,
/// and raises events other gameplay components subscribe to.
/// </summary>
public class GameManager : MonoBehaviour
{
	public enum kind
	{
		Survival, Timed
	}

	public delegate void onGamePaused (bool paused);
	public delegate void onGameEnded ();
	public delegate void OnSetupGame (kind gameKind);

	public event onGamePaused OnGamePausedEvent;
	public event onGameEnded OnGameEndedEvent;
	public event OnSetupGame onSetupGame;

	private kind m_gamekind;

	[SerializeField]
	private GameObject
		m_gameplayGroup;
	[SerializeField]
	private Pause
		m_pause;
	[SerializeField]
	private EndGame
		m_endGamep;
	[SerializeField]
	private PopupAskContinue 
		m_askContinue;
	[SerializeField]
	private AudioSource
		m_explosionSource;
	[SerializeField]
	private GameTimer
		m_gametimer;

	private bool m_pauseBool;
	private bool m_recording;

	private static GameManager
		s_instance;

	// Braços da classe
	private CircleSpawner m_circleSpawner {
		get { return CircleSpawner.GetInstance (); }
	}

	private GameStats m_gameStats {
		get { return GameStats.GetInstance (); }
	}

	private DifficultyManager m_difficultManager {
		get { return DifficultyManager.GetInstance (); }
	}

	private BackgroundController m_backgroundController {
		get { return BackgroundController.GetInstance (); }
	}

	private HealthManager m_healthManager {
		get { return HealthManager.GetInstance (); }
	}

	private SoundManager m_soundManager {
		get { return SoundManager.GetInstance (); }
	}

	private CanvasSettings m_canvasSettings {
		get { return CanvasSettings.GetInstance (); }
	}

	private LeaderboardController m_leaderboardController {
		get { return LeaderboardController.GetInstance (); }
	}

	private TransitionEffect m_transitionEffect {
		get { return TransitionEffect.GeInstance (); }
	}
	// Fim dos braços

	// Properties
	public kind Kind {
		get { return m_gamekind; }
	}

	public float SpeedModifier {
		set { 
			m_speedModifier = value; 
			m_soundManager.SetPitch (m_speedModifier);
		}
		get { return m_speedModifier; }
	}

	public GameTimer Gametimer {
		get { return m_gametimer; }
	}

	public bool GamePaused {
		get { return m_pauseBool; }
	}
	// fim das properties
	public static GameManager GetInstance ()
	{
		return s_instance;
	}

	private void Awake ()
	{
		// Only the first instance registers itself; a later duplicate keeps running but
		// GetInstance never returns it.
		if (!s_instance)
			s_instance = this;
	}

	/// <summary>
	/// Start runs as a coroutine so the one-frame wait lets other components finish their own Start
	/// and subscribe to onSetupGame and OnGamePausedEvent before the first StartGame raises them.
	/// </summary>
	private IEnumerator Start ()
	{
		// Subscribed before StartGame so the ResetLives notification and every later life change
		// reach LifeChanged.
		m_healthManager.onLifeChanged += LifeChanged;

		yield return null;

		m_endGamep.HardHideGame ();
		m_transitionEffect.Dismiss (null);

		StartGame (SceneController.GameKind);
	}

	public void  ReturnMenu ()
	{
		EveryplayPlugin.GetInstance ().StopRecording ();
		StopGame ();
		m_gameplayGroup.SetActive (false);
		SecureData.Save ("SK_MENU_FROM_GAME", true);
		SceneController.LoadMenu ();
	}

	public void StartGame (kind gameKind)
	{
		// Guards against starting twice; StopGame clears the flag, so a new run needs StopGame
		// first.
		if (m_gameStarted) {
			return;
		}

		EveryplayPlugin.GetInstance ().ResetRecording ();
		m_gameStarted = true;
		m_gamekind = gameKind;

		// Leaderboards are cleared and reloaded only when the login check reports logged in; with
		// a null callback the fetch just warms the cache.
		FacebookPlugin.GetInstance ().CheckLogin (this.addAction<bool> ((logged) => {
			if (logged) {
				m_leaderboardController.ResetLeaderboards ();
				m_leaderboardController.GetLeaderboard (m_gamekind, null);
			}
		}));

		// Hide Banner
		AppodealPlugin.GetInstance ().HideBanner ();

		m_gameplayGroup.SetActive (true);

		// Limpa os stats do jogo(times e score)
		m_gameStats.ResetStats ();

		// Setup padrao
		m_healthManager.ResetLives ();
		// Começa a contar do inicio o level
		m_difficultManager.Begin ();


		// Despausa se necessario
		PauseGame (false);

		// Resets the continue counter so CanAskContinue judges a fresh run on coins and score
		// only.
		m_timesAsked = 0;

		// Começa o spawn
		m_circleSpawner.StartSpawn ();

		// Setup enquanto o jogo não tiver o CD inicial
		if (onSetupGame != null)
			onSetupGame (m_gamekind);
		
		// Setup extra para cada jogo aqui
		if (this.Kind == kind.Timed) {
			// The timer starts last, after onSetupGame listeners have configured the run.
			m_gametimer.StartTimer ();
		}
	}

	public void StopGame ()
	{
		// StopAllCoroutines below stops only coroutines on this component; the timer coroutine is
		// stopped separately through StopTimer.
		m_gameStarted = false;
		// Para o spawn de circulos
		m_circleSpawner.StopSpawn ();

		// Para a dificuldade
		m_difficultManager.End ();

		// Stop no timer se for o caso
		if (this.Kind == kind.Timed) {
			m_gametimer.StopTimer ();
		}

		// Para as corrotinas
		StopAllCoroutines ();

		// Deixa os circulos ativos passarem
		if (OnGameEndedEvent != null) {
			OnGameEndedEvent ();
		}

	}

	/// <summary>
	/// A continue is offered if any holds: at least 250 coins, already asked once this run, or
	/// score at least 100. Example: 0 coins, score 60, first death gives no offer.
	/// </summary>
	private bool CanAskContinue ()
	{
		// Se tem moedas suficientes
		if (SoomlaPlugin.GetInstance ().ItemBalance ("coins") >= 250)
			return true;

		// Se ja perguntou antes, pode perguntar de novo
		if (m_timesAsked >= 1)
			return true;
		
		// Se fez 100 pontos ou mais ele aceita
		if (m_gameStats.Score >= 100)
			return true;
		
		// padrão é não
		return false;

	}

	private int m_timesAsked;

	public void TimeEnded ()
	{
		if (CanAskContinue ()) {
			// Incremented before the popup so it gets the updated count, and so every later death
			// passes CanAskContinue.
			m_timesAsked++;
			// Pausa o jogo
			PauseGame (true);

			// Mostra o popup para o usuario decidir se quer revive
			m_askContinue.ShowAskContinue (() => {
				// Valido 30 segundos para ele
				m_gametimer.AddTime (30);
				// AddTime only extends the span; the countdown coroutine already ended when
				// TimeEnded fired, so it must be started again.
				m_gametimer.RestartTimer ();
				// Revive ele
				ReviveGame ();
			}, EndGame, true, m_timesAsked);
		} else {
			EndGame ();
		}
	}

	public void LivesEnded ()
	{
		if (CanAskContinue ()) {
			m_timesAsked++;
			PauseGame (true);

			// Mostra o popup para o usuario decidir se quer revive
			m_askContinue.ShowAskContinue (() => {
				// Adicona vida
				m_healthManager.AddLife ();
				// Three calls refill lives, since AddLife clamps at the maximum of three.
				m_healthManager.AddLife ();
				m_healthManager.AddLife ();
				// Revive ele
				ReviveGame ();
			}, EndGame, false, m_timesAsked);
		} else {
			EndGame ();
		}
	}

	public void ReviveGame ()
	{
		// Shared by both continue paths; circles are cleared before unpausing so the revived
		// player does not lose a life at once.
		GoogleGamePlugin.GetInstance ().PostAchievement ("ACHIEVEMENT_CONTINUE_ID", 100f);
		// toca som de ps 4 vri vri vri vri vri
		m_explosionSource.Play ();
		// Flash no background
		m_backgroundController.Flash ();
		// Limpa os circulos que estão no jogo
		m_circleSpawner.ClearActiveCircles ();
		PauseGame (false);
	}

	public void EndGame ()
	{
		// The same properties go to Unity Analytics and to the recording metadata; StopGame
		// follows so the score and level read here are still the final values.
		var eventProperties = new Dictionary<string, object> () {
			{ "gamekind", m_gamekind.ToString() },
			{ "score", m_gameStats.Score },
			{ "score_range", m_gameStats.ScoreRange()},
			{ "level", m_difficultManager.CurrentLevel.ToString()},
		};

		UnityEngine.Analytics.Analytics.CustomEvent ("GameOver", eventProperties);

		EveryplayPlugin.GetInstance ().SetMetaData (eventProperties);
		StopGame ();
		m_endGamep.ShowEndGame ();
	}

	public void StartRecording ()
	{
		if (!EveryplayPlugin.GetInstance ().IsRecording ()) {
			m_recording = true;
			EveryplayPlugin.GetInstance ().StartRecording ();
		} else {
			// While a recording exists this toggles the flag and passes it on, alternating between
			// the two states on each press.
			m_recording = !m_recording;

			EveryplayPlugin.GetInstance ().Pause (m_recording);
		}
	}

	public void PauseButton ()
	{
		// Muda o status de Paused
		PauseGame (!m_pauseBool);

		// Reads the flag just set by PauseGame to choose which overlay to show.
		if (m_pauseBool)
			m_pause.ShowPause ();
		else
			m_pause.DismissPause ();
	}

	/*
	 *  Pausa ou Despausa o jogo
	 */
	private void PauseGame (bool pause)
	{
		// liberar conexoes caso estejam abertas
		ConnectionManager.GetInstance ().FreeConnection ();

		// sets the pause bool
		m_pauseBool = pause;

		// Every pause change is broadcast, including the unpause in StartGame and ReviveGame, so
		// listeners such as GameTimer stay in step.
		if (OnGamePausedEvent != null) {
			OnGamePausedEvent (m_pauseBool);
		}
	}

	private float m_speedModifier = 1f;

	private void LifeChanged (int lives)
	{
		// RemoveLife clamps at zero, so each further life change while at zero calls LivesEnded
		// again.
		if (lives <= 0) {// morreu 
			LivesEnded ();
		}
	}

	public void Explode ()
	{
		// No explosion while a BlackHole power-up is active.
		if (m_circleSpawner.CheckIfPowerUpActive (typeof(BlackHole))) {
			return;
		}
		// toca som de ps 4 vri vri vri vri vri
		m_explosionSource.Play ();

		// Flash no background
		m_backgroundController.Flash ();

		List<Circle> circles = m_circleSpawner.Circles;
		// Explode
		Circle lastCircleWithPowerUp = null;

		// Counts every circle on screen, power-up circles included.
		if (circles.Count >= 7) {
			GoogleGamePlugin.GetInstance ().PostAchievement ("ACHIEVEMENT_FIREWORKS_ID", 100f);
		}

		// Walks backwards because KillCircle may remove the circle from this list.
		for (int i = circles.Count - 1; i >= 0; i--) {
			// Deixa o power Up pro final por causa de seus efeitos.
			
			if (circles [i].PowerUp != null) {
				// Only the last power-up circle met (lowest index) is used; any other power-up
				// circle is skipped and stays alive.
				lastCircleWithPowerUp = circles [i];
				continue;
			}
	
			m_gameStats.AddScore (circles [i].Points);
			// Adiciona os pontos pro circulo
			FloatingScoreController.GetInstance ().ShowPoints (m_canvasSettings.Convert (circles [i].Position), circles [i].Points);
			circles [i].KillCircle ();
		}

		// Se tinha powerUp, usa ele
		if (lastCircleWithPowerUp) {
			// Power-up runs after the normal circles are scored and killed so its effect does not
			// act on them; it adds no points.
			lastCircleWithPowerUp.UserPoweUp ();
			lastCircleWithPowerUp.KillCircle ();
		}
	}

	public void OnDestroy ()
	{
		m_healthManager.onLifeChanged -= LifeChanged;
	}

	private bool m_gameStarted = false;
}
