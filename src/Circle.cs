/*
 * Drives one reusable floating game circle. Setup activates it at a spawn point with a point value
 * and starts a coroutine that moves it up each fixed step while it is moving and the game is not
 * paused. Tapping a free circle locks it as the connection center, and tapping a frozen one scores
 * it and uses its power-up. Overlap with a free circle hands both circles to the collision
 * singleton. KillCircle ends the circle by releasing any connection and power-up, deactivating it
 * and removing it from the spawner. State changes, point changes, doubling and shakes are
 * announced through events.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class Circle : MonoBehaviour {

    public enum state {
        Free,
        Locked,
        Controlling,
        Frozen,
        Dead
    };

    private bool m_moving = false;

    public delegate void onStateChanged(state currentState);
    public event onStateChanged OnStateChanged;

    private state m_state;

    public delegate void onPointsChanged(int points);
    public event onPointsChanged OnPointsChanged;

    public delegate void onColision();
    public event onColision OnColision;

    public delegate void onPointsDoubledStarted();
    public event onPointsDoubledStarted OnPointsDoubledStarted;

    public delegate void onPointsDoubledEnded();
    public event onPointsDoubledEnded OnPointsDoubledEnded;

    public delegate void onShake();
    public event onShake OnShake;

    [SerializeField] private PowerUp m_powerUp;

    private CanvasSettings m_canvasSettings { get { return CanvasSettings.GetInstance(); } }
    protected GameManager m_gameManager { get { return GameManager.GetInstance(); } }
    protected ConnectionManager m_connectionManager { get { return ConnectionManager.GetInstance(); } }
    private CircleSpawner m_circleSpawner { get { return CircleSpawner.GetInstance(); } }
    private CircleCollision m_circleCollision { get { return CircleCollision.GetInstance(); } }
    private DifficultyManager m_difficultManager { get { return DifficultyManager.GetInstance(); } }
    private GameStats m_gameStats { get { return GameStats.GetInstance(); } }

    private bool m_pause = false;

    public bool IsMoving
    {
        get { return m_moving; }
        set
        {
            m_moving = value;
        }
    }

    public state State
    {
        get { return m_state; }
        set { m_state = value; }
    }

    public PowerUp PowerUp {
        get {
            return m_powerUp;
        }
    }

    public Vector3 Position {
        get {
            return m_transform.position;
        }
    }

    public float Speed {
        get {
            // Speed grows by 1/20 per point. With m_speed 1, 10 points and both modifiers at 1, it
            // is 1.5 before halving and canvas conversion.
            var speed = (m_speed + (Points/20f)) * m_gameManager.SpeedModifier * m_difficultManager.OverallGameSpeed;
            var conected = State == state.Locked || State == state.Controlling; 
            // A locked or controlling circle moves at half speed, so 1.5 becomes 0.75.
            speed = (conected) ? speed / 2 : speed;
            speed = m_canvasSettings.Convert(speed);
            return speed;
        }
    }

    public int Points {
        get {
            return m_points;
        }
        private set {
            m_points = value;
        }
    }

    private int m_points = 1;
    private Transform m_transform;
    private Collider2D m_collider;

    [SerializeField] private float m_speed;

    void Awake() {
        m_transform = transform;
        m_collider = GetComponent<Collider2D>();
    }

    void Start() {
        m_gameManager.OnGamePausedEvent += Pause;
    }

    public void Setup(int points, Vector3 spawnPosition) {
        gameObject.SetActive(true);
        m_moving = true;
        // Copies the current pause flag, so the new movement coroutine respects a pause that is
        // already in effect.
        m_pause = m_gameManager.GamePaused;
        m_transform.localPosition = new Vector3(spawnPosition.x, spawnPosition.y, spawnPosition.z);
        UpdatePointsTo(points);
        FreeState();
        // Each Setup starts a new mover coroutine, and the StopAllCoroutines call in KillCircle is
        // what ends it.
        StartCoroutine(MoveCircle());
        EnableCollider();

    }

    void OnMouseDown () {
        // Taps are ignored while paused. A free circle is locked, a frozen one is collected, and
        // other states do nothing.
        if (m_pause) {
            return;
        }
        if (State == state.Free) {
            LockState();
        }

        if (State == state.Frozen) {
            PickUpCircle();
        }
    }

    public void UpdatePointsTo(int points) { 
        Points = points;
        if (OnPointsChanged != null) {
            OnPointsChanged(Points);
        }
    }

    public void SetDoublePointsEffect(bool doublePoints) {
        if (doublePoints) {
            if (OnPointsDoubledStarted != null) {
                OnPointsDoubledStarted();
            }
        } else {
            if (OnPointsDoubledEnded != null) {
                OnPointsDoubledEnded();
            }
        }
    }

    public void Shake() {
        if (OnShake != null) {
            OnShake();
        }
    }

    public void FreeState() {
        m_state = state.Free;
        IsMoving = true;

        if (OnStateChanged != null) {
            OnStateChanged(State);
        }
    }

    /// <summary>
    /// The circle becomes the connection manager's center before listeners hear of the change.
    /// </summary>
    private void LockState() {
        m_state = state.Locked;

        m_connectionManager.SetConnectionCenter(this);
        if (OnStateChanged != null) {
            OnStateChanged(State);
        }
    }

    public void ControlState() {
        m_state = state.Controlling;

        if (OnStateChanged != null) {
            OnStateChanged(State);
        }
    }

    public void FrozenState() {
        m_state = state.Frozen;
        IsMoving = false;

        if (OnStateChanged != null) {
            OnStateChanged(State);
        }
    }

    public void DeadState() {
        m_state = state.Dead;
        IsMoving = false;

        if (OnStateChanged != null) {
            OnStateChanged(State);
        }
    }

    private void Pause(bool paused) {
        m_pause = paused;
    }

    private IEnumerator MoveCircle() {
        while (true) {
            if (IsMoving && !m_pause) {
                // Moves 0.1 units up per fixed step, scaled by Speed, so a speed of 0.75 moves
                // 0.075 units each step.
                Vector3 direction = new Vector3(0, 0.1f, 0);
                Vector3 newPosition = Position + direction * Speed;
                SetPosition(newPosition);
            }

            yield return new WaitForFixedUpdate();
        }
    }

    public void SetPosition(Vector2 position) {
        m_transform.position = position;
    }

    public void EnableCollider() {
        m_collider.enabled = true;
    }

    public void DisableCollider() {
        m_collider.enabled = false;
    }

    /// <summary>
    /// Runs on every physics step while the circles overlap. Any overlap involving a controlling
    /// circle drops the connection, but only an overlap with a free circle counts as a collision.
    /// </summary>
    public virtual void OnTriggerStay2D(Collider2D coll) {
        if (coll.gameObject.ContainsTag("circle")) {

            Circle physicCircle = coll.gameObject.GetComponent<Circle>();

            if (State == state.Controlling || physicCircle.State == state.Controlling) {
                m_connectionManager.FreeConnection();
            }

            if (physicCircle.State == state.Free) {
                
                if (OnColision != null) {
                    OnColision();
                }

                m_circleCollision.CollideCircles(this, physicCircle);
            }
        }
    }

    public void PickUpCircle() {
        // With zero or negative points, no score or floating text is shown, but the power-up is
        // still used and the circle still dies.
        if (Points > 0) 
        {
            m_gameStats.AddScore(Points);
            FloatingScoreController.GetInstance().ShowPoints(m_canvasSettings.Convert(Position), Points);
        }
        UserPoweUp();

        KillCircle();
    }

    public void KillCircle() {
        // Any non-free state releases the connection before the circle dies.
        if (State != state.Free) {
            m_connectionManager.FreeConnection();
        }

        // Resets and drops the power-up. After UserPoweUp the reference is already null, so this
        // step is skipped.
        if (m_powerUp) {
            m_powerUp.ResetPowerUp();
            m_powerUp = null;
        }

        DeadState();

        gameObject.SetActive(false);

        m_circleSpawner.Remove(this);

        StopAllCoroutines();
    }

    public void SetupPowerUp(PowerUp powerUp) {
        m_powerUp = powerUp;
        m_powerUp.SetParent(m_transform);
    }

    /// <summary>
    /// Picks up the power-up at most once, because the reference is cleared right after.
    /// </summary>
    public void UserPoweUp() {
        if (m_powerUp) {
            m_powerUp.PickUp();
            m_powerUp = null;
        }
    }

    /// <summary>
    /// Unsubscribes from the game manager so a destroyed circle stops getting pause changes.
    /// </summary>
    void OnDestroy() {
        m_gameManager.OnGamePausedEvent -= Pause;
    }
}
