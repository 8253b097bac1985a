/*
 * Keeps a 2D transform's z rotation, position and scale matched across a UNET session. On the
 * authoritative instance, FixedUpdate sends each value once it has moved far enough from the last
 * sent value. A client does this through a Command, and the server writes the SyncVar directly. On
 * every other instance, the SyncVar hooks either queue each received value for smoothing or just
 * store it, and Update moves the transform toward it. The Set methods overwrite a value and drop
 * its queue.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class NetworkSyncTransform : NetworkBehaviour {

    /// <summary>
    /// ServerAuthority makes the server the sender and all clients followers; LocalAuthority makes
    /// the local player's own instance the sender and every other copy a follower.
    /// </summary>
    public enum ESyncType { ServerAuthority, LocalAuthority }

    //transform vars
    [SyncVar(hook = "OnRotationChanged")] float m_fRotation;
    [SyncVar(hook = "OnPositionChanged")] Vector2 m_vPosition;
    [SyncVar(hook = "OnScaleChanged")] Vector2 m_vScale;
    Transform m_tMyTransform;
    /// <summary>
    /// Last values actually sent, not last frame's. Slow drift therefore adds up until it passes
    /// the send threshold.
    /// </summary>
    float m_fLastRotation;
    Vector2 m_vLastPosition;
    Vector2 m_vLastScale;
    /// <summary>
    /// FIFO queues of received values, filled only when lerping is on for that channel. Index 0 is
    /// the current target.
    /// </summary>
    List<float> m_tRotationList = new List<float>();
    List<Vector2> m_tPositionList = new List<Vector2>();
    List<Vector2> m_tScaleList = new List<Vector2>();

    public ESyncType m_eSyncType;

    /// <summary>
    /// Snap: at or beyond this distance the transform jumps to the target. Send: minimum change
    /// before sending. Sync: distance at which a target counts as reached and is dequeued.
    /// MaxDelay: queue length at which full speed is used, where 0 means always use MaxSpeed.
    /// </summary>
    public float m_fRotationSnapThreshold;      
    public float m_fRotationSendThreshold;
    public float m_fRotationSyncThreshold;
    public float m_fRotationMaxSpeed;
    public float m_fRotationMinSpeed;
    public int m_iRotationMaxDelay;
    public bool m_bLerpRotation;
    public bool m_bSyncRotation;

    public float m_fPositionSnapThreshold;
    public float m_fPositionSendThreshold;
    public float m_fPositionSyncThreshold;
    public float m_fPositionMaxSpeed;
    public float m_fPositionMinSpeed;
    public int m_iPositionMaxDelay;
    public bool m_bLerpPosition;
    public bool m_bSyncPosition;

    public float m_fScaleSnapThreshold;
	public float m_fScaleSendThreshold;
    public float m_fScaleSyncThreshold;
    public float m_fScaleMaxSpeed;
    public float m_fScaleMinSpeed;
    public int m_iScaleMaxDelay;
    public bool m_bLerpScale;
    public bool m_bSyncScale;

    void Awake()
    {
        m_tMyTransform = GetComponent<Transform>();
    }

    void FixedUpdate()
    {
        // Only the authoritative side sends. Update uses the exact negation of this test, so each
        // instance either sends or follows, never both.
        if ((m_eSyncType == ESyncType.ServerAuthority && isServer) || (m_eSyncType == ESyncType.LocalAuthority && isLocalPlayer))
        {
            if (m_bSyncRotation)
            {
                // For example, with a send threshold of 0.1 and a turn of 0.04 per step, an update
                // goes out on every third fixed step.
                if (Mathf.Abs(m_tMyTransform.localEulerAngles.z - m_fLastRotation) > m_fRotationSendThreshold)
                {
                    m_fLastRotation = m_tMyTransform.localEulerAngles.z; 
                    CmdOrDoRotation(m_tMyTransform.localEulerAngles.z);                  
                }
            }

            if (m_bSyncPosition)
            {
                if (Vector2.Distance(m_tMyTransform.localPosition, m_vLastPosition) > m_fPositionSendThreshold)
                {
                    m_vLastPosition = m_tMyTransform.localPosition;
                    CmdOrDoPosition(m_tMyTransform.localPosition);
                }
            }

            if (m_bSyncScale)
            {
                if (Vector2.Distance(m_tMyTransform.localScale, m_vLastScale) > m_fScaleSendThreshold)
				{
					m_vLastScale = m_tMyTransform.localScale;
					CmdOrDoScale(m_tMyTransform.localScale);
				}
            }
        }   
    }

    void Update()
    {
        // Followers apply the received values. Each channel either eases through its queue or
        // copies the SyncVar straight away.
        if ((m_eSyncType == ESyncType.ServerAuthority && !isServer) || (m_eSyncType == ESyncType.LocalAuthority && !isLocalPlayer))
        {
            if (m_bSyncRotation)
            {
                if (m_bLerpRotation)
                {
                    LerpRotation();
                }
                else
                {
                    SyncRotation();
                }
            }

            if (m_bSyncPosition)
            {
                if (m_bLerpPosition)
                {
                    LerpPosition();
                }
                else
                {
                    SyncPosition();
                }
            }

            if (m_bSyncScale)
            {
                if (m_bLerpScale)
                {
                    LerpScale();
                }
                else
                {
                    SyncScale();
                }
            }
        }
    }

    #region Network Sync Commands

    void CmdOrDoRotation(float i_fRotation)
    {
        // A client must go through a Command to reach the server. The server, including a host,
        // sets the SyncVar itself, and that change then replicates to clients.
        if (!isServer)
        {           
            CmdRotation(i_fRotation);          
        }  
        else
        {                     
            Rotation(i_fRotation);
        }
    }

    [Command]
    void CmdRotation(float i_fRotation)
    {
        Rotation(i_fRotation);
    }

    [Server]
    void Rotation(float i_fRotation)
    {
        m_fRotation = i_fRotation;
    }

    void CmdOrDoPosition(Vector2 i_vPosition)
    {
        if (!isServer)
        {
            CmdPosition(i_vPosition);
        }
        else
        {
            Position(i_vPosition);
        }
    }

    [Command]
    void CmdPosition(Vector2 i_vPosition)
    {
        Position(i_vPosition);
    }

    [Server]
    void Position(Vector2 i_vPosition)
    {
        m_vPosition = i_vPosition;
    }

    void CmdOrDoScale(Vector2 i_vScale)
    {
        if (!isServer)
        {
            CmdScale(i_vScale);
        }
        else
        {
            Scale(i_vScale);
        }
    }

    [Command]
    void CmdScale(Vector2 i_vScale)
    {
        Scale(i_vScale);
    }

    [Server]
    void Scale(Vector2 i_vScale)
    {
        m_vScale = i_vScale;
    }
    #endregion

    #region Hook Methods
    void OnRotationChanged(float i_fRotation)
    {
		// The value is queued only when lerping, so the Sync path never builds up a list that
		// nothing drains.
		if (m_bLerpRotation)
		{
			m_tRotationList.Add(i_fRotation);
		}
		m_fRotation = i_fRotation;
    }

    void OnPositionChanged(Vector2 i_vPosition)
    {
		if (m_bLerpPosition)
		{
			m_tPositionList.Add(i_vPosition);
		}
		m_vPosition = i_vPosition;
    }

    void OnScaleChanged(Vector2 i_vScale)
    {
		if (m_bLerpScale)
		{
			m_tScaleList.Add(i_vScale);
		}
		m_vScale = i_vScale;
    }
    #endregion

    #region Lerp/Sync

    void LerpRotation()
    {
        if (m_tRotationList.Count > 0)
        {
            Vector3 v3Rotation = m_tMyTransform.localEulerAngles;

            // Within the snap threshold the angle eases toward the target; beyond it, the angle
            // jumps straight there.
            if (Mathf.Abs(m_tMyTransform.localEulerAngles.z - m_tRotationList[0]) < m_fRotationSnapThreshold)
            {
                // Using a fixed MaxSpeed when the delay is 0 also keeps CalculateSpeed from
                // dividing by zero.
                if (m_iRotationMaxDelay == 0)
                {
                    v3Rotation.z = Mathf.LerpAngle(m_tMyTransform.localEulerAngles.z, m_tRotationList[0], Time.deltaTime * m_fRotationMaxSpeed);
                }
                else
                {
                    float fSpeed = CalculateSpeed(m_fRotationMaxSpeed, m_fRotationMinSpeed, m_tRotationList.Count, m_iRotationMaxDelay);
                    v3Rotation.z = Mathf.LerpAngle(v3Rotation.z, m_tRotationList[0], Time.deltaTime * fSpeed);
                }
            }
            else
            {
                v3Rotation.z = m_tRotationList[0];
            }

            // Once the angle is close enough, it is pinned exactly to the target and the next
            // queued value becomes the target. Without this, the lerp would only approach the
            // target and never dequeue it.
            if (Mathf.Abs(v3Rotation.z - m_tRotationList[0]) < m_fRotationSyncThreshold)
            {
                v3Rotation.z = m_tRotationList[0];
                m_tRotationList.RemoveAt(0);
            }

            m_tMyTransform.localEulerAngles = v3Rotation;
        }
    }

    void LerpPosition()
    {
        if (m_tPositionList.Count > 0)
        {
            Vector3 v3Position = m_tMyTransform.localPosition;

            // This works like LerpRotation, but measures the 2D distance. Assigning a Vector2 back
            // to the Vector3 sets z to 0.
            if (Vector2.Distance(m_tMyTransform.localPosition, m_tPositionList[0]) < m_fPositionSnapThreshold)
            {
                if (m_iPositionMaxDelay == 0)
                {               
                    v3Position = Vector2.Lerp(m_tMyTransform.localPosition, m_tPositionList[0], Time.deltaTime * m_fPositionMaxSpeed);
                }
                else
                {
                    float fSpeed = CalculateSpeed(m_fPositionMaxSpeed, m_fPositionMinSpeed, m_tPositionList.Count, m_iPositionMaxDelay);
                    v3Position = Vector2.Lerp(m_tMyTransform.localPosition, m_tPositionList[0], Time.deltaTime * fSpeed);
                }
            }
            else
            {
                v3Position = m_tPositionList[0];              
            }

            // The check uses the new value, so a snap in the same frame is dequeued at once.
            if (Vector2.Distance(v3Position, m_tPositionList[0]) < m_fPositionSyncThreshold)
            {
                v3Position = m_tPositionList[0];
                m_tPositionList.RemoveAt(0);
            }

            m_tMyTransform.localPosition = v3Position;
        }
    }

    void LerpScale()
    {
        if (m_tScaleList.Count > 0)
        {
            // The result is written to localScale below. Every branch replaces this starting value
            // before it is used.
            Vector3 v3Place = m_tMyTransform.localPosition;

            if (Vector2.Distance(m_tMyTransform.localScale, m_tScaleList[0]) < m_fScaleSnapThreshold)
            {
                if (m_iScaleMaxDelay == 0)
                {                   
                    v3Place = Vector2.Lerp(m_tMyTransform.localScale, m_tScaleList[0], Time.deltaTime * m_fScaleMaxSpeed);
                }
                else
                {
                    float fSpeed = CalculateSpeed(m_fScaleMaxSpeed, m_fScaleMinSpeed, m_tScaleList.Count, m_iScaleMaxDelay);              
                    v3Place = Vector2.Lerp(m_tMyTransform.localScale, m_tScaleList[0], Time.deltaTime * fSpeed);
                }
            }
            else
            {
                v3Place = m_tScaleList[0];               
            }

            // Dequeuing works as for rotation: the scale is pinned exactly to the target, and the
            // next queued value takes over.
            if (Vector2.Distance(v3Place, m_tScaleList[0]) < m_fScaleSyncThreshold)
            {
                v3Place = m_tScaleList[0];
                m_tScaleList.RemoveAt(0);
            }

            m_tMyTransform.localScale = v3Place;
        }
    }

    /// <summary>
    /// Only z is replaced, so x and y rotation are left as they are.
    /// </summary>
    void SyncRotation()
    {
        Vector3 v3Rotation = m_tMyTransform.localEulerAngles;
        v3Rotation.z = m_fRotation;
        m_tMyTransform.localEulerAngles = v3Rotation;
    }

    void SyncPosition()
    {
        Vector3 v3Place = m_tMyTransform.localPosition;
        v3Place = m_vPosition;
        m_tMyTransform.localPosition = v3Place;
    }

    void SyncScale()
    {
        Vector3 v3Place = m_tMyTransform.localScale;
        v3Place = m_vScale;
        m_tMyTransform.localScale = v3Place;
    }
    #endregion

    /// <summary>
    /// Setting the value and clearing the queue keeps the lerp from going back to targets queued
    /// before this call.
    /// </summary>
    public void SetRotation(float i_fRotation)
    {
        m_fRotation = i_fRotation;
        m_tRotationList.Clear();
    }

	public void SetPosition(Vector2 i_vPosition)
	{
        m_vPosition = i_vPosition;
        m_tPositionList.Clear();
	}

	public void SetScale(Vector2 i_vScale)
	{
        m_vScale = i_vScale;
        m_tScaleList.Clear();
	}

    /// <summary>
    /// The speed grows linearly with the backlog. For example, with max 10, min 2, count 3 and
    /// target 4: lerp = (3-1)/4 = 0.5, so speed = 2 + 8*0.5 = 6.
    /// </summary>
    float CalculateSpeed(float i_fMaxSpeed, float i_fMinSpeed, int i_iCount, int i_iTarget)
    {
        float fRange = i_fMaxSpeed - i_fMinSpeed;
        // A single queued item gives MinSpeed, and a count of target+1 or more gives MaxSpeed. The
        // clamp stops larger backlogs from going above MaxSpeed.
        float fLerp = Mathf.Max(Mathf.Min(((float)(i_iCount-1) / (float)i_iTarget), 1), 0); //clamp01
        float fRaw = fRange * fLerp;
        float fLerpSpeed = i_fMinSpeed + fRaw;

        return fLerpSpeed;
    }
}
