/*
 * Moves a networked camera on the server and syncs the result to clients through a hooked SyncVar.
 * Its speed ramps from a minimum to a maximum vector over a set time. On server start it registers
 * with the game controller, records the start position and resets. Each allowed frame, Update
 * computes the next position and writes it to the SyncVar, and OnPositionChanged moves the
 * transform. ReInit returns the camera to the recorded start and restarts the ramp.
 */
using UnityEngine;
using UnityEngine.Networking;

public class CameraController : NetworkBehaviour
{
    [SyncVar(hook="OnPositionChanged")]
    private Vector3 m_vPosition;

    public Transform m_tCameraTransform;
    public AnimationCurve m_tSpeedAnimCurve;
    public float m_fSpeedDuration;
    public Vector3 m_vMinSpeed;
    public Vector3 m_vMaxSpeed;
    public bool m_bConstant;

    private Vector3 m_vStartPosition;
    private float m_fTimer;

    [ServerCallback]
    public override void OnNetworkDestroy()
    {
        if (isServer == true)
        {
            GameController.Instance.RemoveCameraController(this);
        }
    }

    [Server]
    public override void OnStartServer()
    {
        if (isServer == true)
        {
            GameController.Instance.AddCameraController(this);

            m_vStartPosition = m_tCameraTransform.position;
            ReInit();
        }
    }

    [ServerCallback]
    private void Update()
    {
        // Moves only while playing (or when constant), not during a single-player tutorial, and
        // not while paused.
        if (isServer == true &&
            (NetworkGameController.Instance.IsPlaying() || m_bConstant) &&
            (NetworkDiscoveryController.Instance.IsSinglePlayer() == false || UI_Controller.Instance.IsTutorial() == false) &&
            UI_Controller.Instance.IsPaused() == false)
        {
            Vector3 vPosition = CalculatePosition();
            SetPosition(vPosition);
            // The timer only advances while the camera moves, so a pause or stop freezes the ramp
            // instead of using it up.
            m_fTimer += Time.deltaTime;
        }
    }

    [Server]
    public void ReInit()
    {
        SetPosition(m_vStartPosition);
        m_fTimer = 0f;
    }

    [Server]
    private Vector3 CalculatePosition()
    {
        if (m_fTimer > m_fSpeedDuration)
        {
            // Past the ramp duration the camera moves at full maximum speed, ignoring the curve.
            Vector3 vPos = m_tCameraTransform.position;
            vPos += (Time.deltaTime * m_vMaxSpeed);
            return vPos;
        }

        // Example: min (0,1,0), max (0,3,0), duration 4 and timer 2 give pct 0.5. A linear curve
        // returns 0.5, so the speed is (0,2,0) and a 0.02 s frame moves 0.04 units.
        float fTimePct = Mathf.Clamp01(m_fTimer / m_fSpeedDuration);
        float fCurveValue = m_tSpeedAnimCurve.Evaluate(fTimePct);
        Vector3 vDelta = m_vMaxSpeed - m_vMinSpeed;
        Vector3 vCloudDelta = vDelta * fCurveValue;
        Vector3 vFrameSpeed = m_vMinSpeed + vCloudDelta;

        // Starts from the transform's current position, so each step builds on where
        // OnPositionChanged last placed it.
        Vector3 vDestination = m_tCameraTransform.position;
        vDestination += (Time.deltaTime * vFrameSpeed);
        return vDestination;
    }

    [Server]
    private void SetPosition(Vector3 i_vPosition)
    {
        if (m_vPosition != i_vPosition)
        {
            m_vPosition = i_vPosition;
        }
    }

    private void OnPositionChanged(Vector3 i_vPosition)
    {
        m_tCameraTransform.position = i_vPosition;
        m_vPosition = i_vPosition;
    }
}
