/*
 * Runs one horse-and-jockey player on a client: a new touch on the right half of the screen starts
 * a jump, and one on the left starts a move. Each jump or move is first tested at its finish spot,
 * then animated along a curve. A clear spot scores and returns to Idle; an occupied spot plays
 * fail effects, waits in Fail and then asks NetworkSyncPlayer to kill the player. m_ePlayerState,
 * m_fAnimTimer and the start and finish positions carry each motion from one frame to the next.
 * Materials, particles, sounds and crowd reactions travel as a command to the server and then an
 * Rpc to every client, through handlers registered by numeric id in the static constructor.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;

public class Player : NetworkBehaviour {
	/// <summary>
	/// One configured particle effect. Init instantiates the prefab under m_tParent at a pivot plus
	/// offset and stores the instance in ParticleSystem. PlayParticle emits m_iNumParticles from
	/// every entry whose m_iId matches the requested id.
	/// </summary>
	[Serializable]
	public struct TPlayerParticle {
		public ParticleSystem m_tParticleSystemPrefab;
		public Transform m_tParent;
		public EPivot m_ePosition;
		public Vector2 m_vOffset;
		public int m_iNumParticles;
		public int m_iId;

		public ParticleSystem ParticleSystem {
			get;
			set;
		}
	}

	/// <summary>
	/// The single optional trail. It is instantiated in Init only when a prefab is assigned, and
	/// ReInit clears it when it exists.
	/// </summary>
	[Serializable]
	public struct TPlayerTrail {
		public TrailRenderer m_tTrailRendererPrefab;
		public Transform m_tParent;
		public EPivot m_ePosition;
		public Vector2 m_vOffset;

		public TrailRenderer TrailRenderer {
			get;
			set;
		}
	}

	/// <summary>
	/// SetMaterial casts these values to and from int to send them over the network, so reordering
	/// the members changes what an already-sent number means.
	/// </summary>
	public enum EMaterialState {
		Default,
		Opaque,
		Alpha,
		Water,
	}

	/// <summary>
	/// The nine anchor points on the parent's collider or sprite bounds that CalculatePosition can
	/// place an effect on. None skips the anchor, so the transform keeps its own local position and
	/// only the offset is added.
	/// </summary>
	public enum EPivot {
		TopLeft,
		Top,
		TopRight,
		Left,
		Middle,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
		None,
	}

	/// <summary>
	/// Idle is the only state in which input and coin pickup are processed. JumpFail and MoveFail
	/// still play out the full motion and then switch to Fail, where UpdateFail counts down to the
	/// kill.
	/// </summary>
	public enum EPlayerState {
		JumpFail,
		MoveFail,
		Jump,
		Move,
		Fail,
		Idle,
		Invalid,
	}

	/// <summary>
	/// SetMaterial scans these pairs. The Opaque entry also supplies the shadow material whenever
	/// the state is not Default.
	/// </summary>
	[Serializable]
	public struct TPlayerMaterials {
		public EMaterialState m_eMaterialState;
		public Material m_tMaterial;
	}

	/// <summary>
	/// PlaySound plays the clip by passing its asset name to AudioHandler, so every clip used here
	/// must also be known to AudioHandler under that name.
	/// </summary>
	[Serializable]
	public struct TPlayerSound {
		public AudioClip m_tAudioClip;
		public int m_iId;
	}

	/// <summary>
	/// Animator state hashes computed once. Play uses them on both the jockey and the horse
	/// animator, so both controllers need states with these exact names.
	/// </summary>
	private static int JumpFailHash = Animator.StringToHash("Jump Fail");
	private static int MoveFailHash = Animator.StringToHash("Move Fail");
	private static int JumpHash = Animator.StringToHash("Jump");
	private static int MoveHash = Animator.StringToHash("Move");
	private static int IdleHash = Animator.StringToHash("Idle");

	public TPlayerMaterials[] m_tPlayerMaterials;

	public TPlayerParticle[] m_tPlayerParticles;
	public TPlayerSound[] m_tPlayerSounds;
	public TPlayerTrail m_tPlayerTrail;

	/// <summary>
	/// Cached in Awake. It answers whether the game is playing and the player is alive, and it
	/// carries the respawn and kill requests.
	/// </summary>
	public NetworkSyncPlayer MyPlayer {
		get;
		private set;
	}

	public SpriteRenderer m_tJockeyShadowRenderer;
	public SpriteRenderer m_tJockeyRenderer;
	public SpriteRenderer m_tHorseShadowRenderer;
	public SpriteRenderer m_tHorseRenderer;
	/// <summary>
	/// Its size sets the overlap box in CheckWillFail and CheckJumped, and its world bounds drive
	/// the off-screen test in CheckFail.
	/// </summary>
	public BoxCollider2D MyCollider {
		get;
		private set;
	}
	public Transform MyTransform {
		get;
		private set;
	}

	/// <summary>
	/// DoMovement evaluates these curves at normalized time from 0 to 1 and multiplies the result
	/// by the length to get the x offset. FinishMovement then snaps to start plus the full length
	/// whatever value the curve ends on. With length 2 and a curve value of 0.5, the player stands
	/// 1 unit past its start.
	/// </summary>
	public AnimationCurve m_tJumpLengthAnimCurve;
	public float m_fJumpDuration;
	public float m_fJumpLength;
	public AnimationCurve m_tMoveLengthAnimCurve;
	public float m_fMoveDuration;
	public float m_fMoveLength;
	
	/// <summary>
	/// Only the lengths of these clips are used, to set the animator speed so that each clip spans
	/// the movement duration.
	/// </summary>
	public AnimationClip m_tBaseJumpAnimation;
	public AnimationClip m_tBaseMoveAnimation;
	public Animator m_tJockeyAnimator;
	public Animator m_tHorseAnimator;

	/// <summary>
	/// Seconds spent in Fail before the kill request, counted by UpdateFail through m_fAnimTimer.
	/// </summary>
	public float m_fFailTimer;
		
	/// <summary>
	/// m_tObjectLayers filters both overlap tests. The water and alpha masks choose the fail
	/// sounds, the material and the jump mission counters.
	/// </summary>
	public LayerMask m_tObjectLayers;
	public LayerMask m_tOpaqueLayer;
	public LayerMask m_tAlphaLayer;
	public LayerMask m_tWaterLayer;

	/// <summary>
	/// Checked against the touched object's layer bit in OnTriggerStay2D.
	/// </summary>
	public LayerMask m_tCoinLayer;

	/// <summary>
	/// Added to m_iScore only when a jump or move finishes without failing.
	/// </summary>
	public int m_iJumpScore;
	public int m_iMoveScore;

	/// <summary>
	/// Percent chances. The value 100 always plays and 0 never plays. Any other value plays when
	/// Random.Range(0, 100), whose integer maximum is excluded, returns less than it, so 30 plays
	/// on 30 of 100 equally likely results.
	/// </summary>
	[Range(0, 100)]
	public int m_iHorseSoundProbability;
	[Range(0, 100)]
	public int m_iContextSoundProbability;
	[Range(0, 100)]
	public int m_iRateSoundProbability;
	/// <summary>
	/// Bounds in seconds for the random wait before the next ambient sound and the next race
	/// commentary line.
	/// </summary>
	public float m_fMaxMiscAmbTime;
	public float m_fMinMiscAmbTime;
	public float m_fMaxCommTime;
	public float m_fMinCommTime;

	/// <summary>
	/// The last material state that was sent. SetMaterialState sends only when the new state
	/// differs from this one.
	/// </summary>
	private EMaterialState m_eMaterialState;
	private EPlayerState m_ePlayerState;

	/// <summary>
	/// Set at the start of every jump or move by CalculateMovement. DoMovement interpolates from
	/// the original position, and FinishMovement snaps to the finish position. ReInit zeroes both.
	/// </summary>
	private Vector3 m_vOriginalPosition;
	private Vector3 m_vFinishPosition;

	/// <summary>
	/// Shared timer. It is the elapsed time of the current motion in DoMovement and the time spent
	/// in Fail in UpdateFail. It is zeroed at each of those starts and set to negative infinity
	/// once the kill has been sent.
	/// </summary>
	private float m_fAnimTimer;

	private int m_iScore;

	/// <summary>
	/// Countdowns for UpdateAmbMisc and UpdateComm, re-rolled from the min and max bounds when they
	/// run out and also in ReInit.
	/// </summary>
	private float m_fMiscAmbTime;
	private float m_fCommTime;

	/// <summary>
	/// Found once in Awake. Every client that receives the crowd Rpc drives this same scene
	/// controller.
	/// </summary>
	private CrowdController m_tCrowdController;

	/// <summary>
	/// Removes the player from GameController when its object leaves the network, but only on a
	/// client and only if the object has local player authority.
	/// </summary>
	[ClientCallback]
	public override void OnNetworkDestroy()
	{
		if(!NetworkClient.active) {
			return;
		}

		// The same NetworkClient.active guard recurs in each client method. ClientCallback methods
		// return silently, while Client methods log a warning and return false or nothing.
		if(this.localPlayerAuthority) {
			GameController.Instance.RemovePlayer(this);
		}
	}

	[Client]
	public override void OnStartLocalPlayer() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::OnStartLocalPlayer()' called on server");
			return;
		}

		if(this.isLocalPlayer) {
			GameController.Instance.AddPlayer(this);
			ReInit(false);
		}
	}

	/// <summary>
	/// Caches components. MyTransform and MyCollider must be present on this object, because
	/// movement and the fail tests use them without null checks.
	/// </summary>
	private void Awake() {
		m_tCrowdController = FindObjectOfType<CrowdController>();

		MyPlayer = GetComponent<NetworkSyncPlayer>();
		MyCollider = GetComponent<BoxCollider2D>();
		MyTransform = GetComponent<Transform>();
	}

	private void Start() {
		Init();
	}

	/// <summary>
	/// Builds the effect instances. SetParent with false keeps each prefab's local transform
	/// values, then CalculatePosition moves the instance onto its pivot.
	/// </summary>
	private void Init() {
		for(int i = 0; i < m_tPlayerParticles.Length; ++i) {
			ParticleSystem _tParticleSystem = Instantiate(m_tPlayerParticles[i].m_tParticleSystemPrefab) as ParticleSystem;
			Transform _tTransform = _tParticleSystem.GetComponent<Transform>();
			_tTransform.SetParent(m_tPlayerParticles[i].m_tParent, false);

			CalculatePosition(_tTransform, m_tPlayerParticles[i].m_tParent, m_tPlayerParticles[i].m_ePosition, m_tPlayerParticles[i].m_vOffset);

			// The array element is assigned through its index because TPlayerParticle is a struct.
			// A foreach copy would lose the instance.
			m_tPlayerParticles[i].ParticleSystem = _tParticleSystem;
		}

		if(m_tPlayerTrail.m_tTrailRendererPrefab != null) {
			TrailRenderer _tTrailRenderer = Instantiate(m_tPlayerTrail.m_tTrailRendererPrefab) as TrailRenderer;
			Transform _tTransform = _tTrailRenderer.GetComponent<Transform>();
			_tTransform.SetParent(m_tPlayerTrail.m_tParent, false);

			// Draws the trail on the sorting layer named "Particles" rather than the prefab's own
			// layer.
			_tTrailRenderer.sortingLayerName = "Particles";

			CalculatePosition(_tTransform, m_tPlayerTrail.m_tParent, m_tPlayerTrail.m_ePosition, m_tPlayerTrail.m_vOffset);

			m_tPlayerTrail.TrailRenderer = _tTrailRenderer;
		}
	}

	/// <summary>
	/// Computes a local position on the parent's bounds. A BoxCollider2D is preferred over a
	/// SpriteRenderer, and with neither present, or with pivot None, the current local position is
	/// kept. Example: collider offset (0, 0.5), size (2, 1), pivot TopRight and offset (0.1, 0)
	/// give (0 + 1, 0.5 + 0.5) + (0.1, 0) = (1.1, 1.0).
	/// </summary>
	private void CalculatePosition(Transform i_tTransform, Transform i_tParent, EPivot i_ePosition, Vector2 i_vOffset) {
		Vector3 _tLocation = i_tTransform.localPosition;

		if(i_ePosition != EPivot.None) {
			SpriteRenderer _tSpriteRenderer =  i_tParent.GetComponent<SpriteRenderer>();
			BoxCollider2D _tBoxCollider = i_tParent.GetComponent<BoxCollider2D>();

			if(_tSpriteRenderer != null || _tBoxCollider != null) {
				Vector2 _vParentOffset = Vector2.zero;
				Vector2 _vParentSize = Vector2.zero;

				// Get Sprite Bounds
				if(_tBoxCollider == null) {
					// Sprite bounds are in world space, so the parent's world position is
					// subtracted below to express the center relative to the parent.
					Vector3 _vParentLocalPos = i_tParent.position;

					Bounds _tBounds = _tSpriteRenderer.bounds;
					_vParentOffset = new Vector2(_tBounds.center.x, _tBounds.center.y);
					_vParentSize = new Vector2(_tBounds.size.x, _tBounds.size.y);

					// Correct parent position
					_vParentOffset.x -= _vParentLocalPos.x;
					_vParentOffset.y -= _vParentLocalPos.y;
				} else {
					// Collider offset and size are already in the parent's local space, so they
					// need no correction.
					_vParentOffset = _tBoxCollider.offset;
					_vParentSize = _tBoxCollider.size;
				}

				Vector2 _vSizeOver2 = 0.5f * _vParentSize;

				// Assigning a Vector2 sets z to 0, so any pivot other than None also resets the
				// instance's local z.
				_tLocation = _vParentOffset;

				// Middle has no case and stays at the bounds center.
				switch(i_ePosition) {
					case EPivot.TopLeft:
					_tLocation.x -= _vSizeOver2.x;
					_tLocation.y += _vSizeOver2.y;
					break;
					case EPivot.Top:
					_tLocation.y += _vSizeOver2.y;
					break;
					case EPivot.TopRight:
					_tLocation.x += _vSizeOver2.x;
					_tLocation.y += _vSizeOver2.y;
					break;
					case EPivot.Left:
					_tLocation.x -= _vSizeOver2.x;
					break;
					case EPivot.Right:
					_tLocation.x += _vSizeOver2.x;
					break;
					case EPivot.BottomLeft:
					_tLocation.x -= _vSizeOver2.x;
					_tLocation.y -= _vSizeOver2.y;
					break;
					case EPivot.Bottom:
					_tLocation.y -= _vSizeOver2.y;
					break;
					case EPivot.BottomRight:
					_tLocation.x += _vSizeOver2.x;
					_tLocation.y -= _vSizeOver2.y;
					break;
				}
			}
		}

		// The configured offset is added in every case, including pivot None.
		_tLocation.x += i_vOffset.x;
		_tLocation.y += i_vOffset.y;

		i_tTransform.localPosition = _tLocation;
	}

	[ClientCallback]
	private void OnTriggerStay2D(Collider2D i_tCollider) {
		if(!NetworkClient.active) {
			return;
		}

		if(this.isLocalPlayer) {
			if(m_ePlayerState == EPlayerState.Idle && i_tCollider.gameObject.activeSelf) {
				// Turns the layer index into its mask bit. For example, layer 9 gives 512, and a
				// nonzero AND with the coin mask means the object is on a coin layer.
				int _iLayerMask = 1 << i_tCollider.gameObject.layer;

				// Coins
				if((m_tCoinLayer.value & _iLayerMask) != 0) {
					CollectCoin(i_tCollider.gameObject);
				}
			}
		}
	}

	[Client]
	private void CollectCoin(GameObject i_tGameObject) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::CollectCoin(UnityEngine.GameObject)' called on server");
			return;
		}

		CoinPiece _tCoinPiece = i_tGameObject.GetComponent<CoinPiece>();

		AudioHandler.Instance.PlayNoDelay("ui_coin_pickup");
		if(_tCoinPiece != null) {
			CoinObject _tCoinObject = i_tGameObject.GetComponentInParent<CoinObject>();

			if(_tCoinObject != null) {
				Transform _tCoinPieceTransform = _tCoinPiece.GetComponent<Transform>();
				if(_tCoinPieceTransform != null) {
					UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.TotalGameCoins, 1);
					UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.GameCoins, 1);

					UI_Controller.Instance.AddGameCoins(_tCoinPieceTransform.position, 1, 1, false);
				}

				// Sends the parent CoinObject and this piece's index, so the server hides that one
				// piece through the parent.
				CmdOrDoCollectCoin(_tCoinObject.gameObject, _tCoinPiece.CoinIndex);
			}
		}
	}

	[Client]
	private void SetPlayerFailedTimer() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::SetPlayerFailedTimer()' called on server");
			return;
		}

		UI_Controller.Instance.SetScore(m_iScore);
		SetPlayerState(EPlayerState.Fail);

		m_fAnimTimer = 0.0f; 
	}

	[ClientCallback]
	private void Update() {
		if(!NetworkClient.active) {
			return;
		}

		if(this.isLocalPlayer) {
			if(UI_Controller.Instance.IsPaused()) {
				return;
			}

			if(MyPlayer.IsGamePlaying() && MyPlayer.IsPlayerAlive()) {
				if(m_ePlayerState != EPlayerState.Fail) {

					if(m_ePlayerState == EPlayerState.Idle) {
						UpdateInput();
					}

					if(ShouldDoSound()) {
						UpdateComm();
					}

					UpdateMovement();

					CheckFail();
				} else {
					UpdateFail();
				}
			}
			// Ambient sound keeps ticking even when the game is not playing or the player is dead.
			UpdateAmbMisc();
		}
	}

	[Client]
	private bool ShouldDoSound() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::ShouldDoSound()' called on server");
			return false;
		}

		if(UI_Controller.Instance.IsTutorial())
			return false;
		if(m_ePlayerState == EPlayerState.JumpFail)
			return false;
		if(m_ePlayerState == EPlayerState.MoveFail)
			return false;
		if(m_ePlayerState == EPlayerState.Fail)
			return false;

		return true;
	}

	[Client]
	public void ReInit(bool i_bRespawn) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::ReInit(System.Boolean)' called on server");
			return;
		}

		if(i_bRespawn) {
			MyPlayer.CmdOrDoRespawn();
		}

		if(m_tPlayerTrail.TrailRenderer != null) {
			m_tPlayerTrail.TrailRenderer.Clear();
		}

		m_fMiscAmbTime = UnityEngine.Random.Range(m_fMinMiscAmbTime, m_fMaxMiscAmbTime);
		m_fCommTime = UnityEngine.Random.Range(m_fMinCommTime, m_fMaxCommTime);
		
		// Because the field starts at Default, the first ReInit sends no material message.
		SetMaterialState(EMaterialState.Default);
		SetPlayerState(EPlayerState.Idle);

		m_vOriginalPosition = Vector3.zero;
		m_vFinishPosition = Vector3.zero;

		m_fAnimTimer = 0.0f;

		PlayIdleAnim();
	}

	[Client]
	public void ResetScore() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::ResetScore()' called on server");
			return;
		}

		m_iScore = 0;
	}
	
	[Client]
	private void PlayIdleAnim() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::PlayIdleAnim()' called on server");
			return;
		}

		m_tJockeyAnimator.Play(IdleHash, 0, 0);
		m_tHorseAnimator.Play(IdleHash, 0, 0);

		m_tJockeyAnimator.speed = 1.0f;
		m_tHorseAnimator.speed = 1.0f;
	}

	[Client]
	private void UpdateMovement() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::UpdateMovement()' called on server");
			return;
		}

		switch(m_ePlayerState) {
			case EPlayerState.JumpFail:
			if(Jumping()) {
				SetPlayerFailedTimer();
			}
			break;
			
			case EPlayerState.MoveFail:
			if(Moving()) {
				SetPlayerFailedTimer();
			}
			break;

			case EPlayerState.Jump:
			if(Jumping()) {
				FinishMovement();
			}
			break;
			
			case EPlayerState.Move:
			if(Moving()) {
				FinishMovement();
			}
			break;
			
			default:
			break;
		}
	}

	[Client]
	private bool Jumping() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::Jumping()' called on server");
			return false;
		}

		return DoMovement(m_tJumpLengthAnimCurve, m_fJumpDuration, m_fJumpLength);
	}

	[Client]
	private bool Moving() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::Moving()' called on server");
			return false;
		}

		return DoMovement(m_tMoveLengthAnimCurve, m_fMoveDuration, m_fMoveLength);
	}

	[Client]
	private bool DoMovement(AnimationCurve i_tLengthAnimCurve, float i_fDuration, float i_fLength) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::DoMovement(UnityEngine.AnimationCurve,System.Single,System.Single)' called on server");
			return false;
		}

		if(m_fAnimTimer <= i_fDuration) {
			m_fAnimTimer += Time.deltaTime;
			float _fPercentage = Mathf.Clamp01(m_fAnimTimer / i_fDuration);
			
			float _fEvaluate = i_tLengthAnimCurve.Evaluate(_fPercentage);

			Vector3 _vPosition = m_vOriginalPosition;
			_vPosition.x += i_fLength * _fEvaluate;

			MyTransform.localPosition = _vPosition;
		}

		if(m_fAnimTimer >= i_fDuration) {
			return true;
		}

		return false;
	}

	[Client]
	private void FinishMovement() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::FinishMovement()' called on server");
			return;
		}

		if(m_ePlayerState == EPlayerState.Jump) {
			m_iScore += m_iJumpScore;
		} else if(m_ePlayerState == EPlayerState.Move) {
			m_iScore += m_iMoveScore;
		}

		UI_Controller.Instance.SetGameScore(m_iScore);
		SetPlayerState(EPlayerState.Idle);
		MyTransform.localPosition = m_vFinishPosition;

		m_fAnimTimer = 0.0f; 

		PlayIdleAnim();
	}
	
	[Client]
	private void UpdateInput() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::UpdateInput()' called on server");
			return;
		}

		float _fHalfWidth = 0.5f * (float) Screen.width;

		foreach(Touch _tTouch in Input.touches) {
			// Phase: An object started touching the screen 
			if(_tTouch.phase == TouchPhase.Began) {
				if(_tTouch.position.x > _fHalfWidth) {
					Jump();
				} else {
					Move();
				}
			}
		}
	}

	[Client]
	public void FakeInput() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::FakeInput()' called on server");
			return;
		}

		float _fHalfWidth = 0.5f * (float) Screen.width;

		foreach(Touch _tTouch in Input.touches) {
			// Phase: An object stopped touching the screen
			if(_tTouch.phase == TouchPhase.Ended) {
				if(_tTouch.position.x > _fHalfWidth) {
					Jump();
				} else {
					Move();
				}
			}
		}
	}

	[Client]
	private void Jump() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::Jump()' called on server");
			return;
		}

		if(!CalculateMovement(m_fJumpLength, m_fJumpDuration)) {
			if(CheckJumped(m_fMoveLength)) {
				UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.TotalObstacleJumps, 1);
				UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.ObstacleJumps, 1);
			}

			UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.TotalJumps, 1);
			UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.Jumps, 1);

			SetPlayerState(EPlayerState.Jump);
			PlayJumpAnim(JumpHash);
		} else {
			SetPlayerState(EPlayerState.JumpFail);
			PlayJumpAnim(JumpFailHash);
		}
	}
	
	[Client]
	private void PlayJumpAnim(int i_iHash) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::PlayJumpAnim(System.Int32)' called on server");
			return;
		}

		PlayAnim(m_fJumpDuration, m_tBaseJumpAnimation.length, i_iHash);
	}

	[Client]
	private void Move() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::Move()' called on server");
			return;
		}

		if(!CalculateMovement(m_fMoveLength, m_fMoveDuration)) {
			UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.TotalTrots, 1);
			UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.Trots, 1);

			SetPlayerState(EPlayerState.Move);
			PlayMoveAnim(MoveHash);
		} else {
			SetPlayerState(EPlayerState.MoveFail);
			PlayMoveAnim(MoveFailHash);
		}
	}
		
	[Client]
	private void PlayMoveAnim(int i_iHash) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::PlayMoveAnim(System.Int32)' called on server");
			return;
		}

		PlayAnim(m_fMoveDuration, m_tBaseMoveAnimation.length, i_iHash);
	}

	[Client]
	private bool CalculateMovement(float i_fLength, float i_fDuration) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::CalculateMovement(System.Single,System.Single)' called on server");
			return false;
		}

		m_vOriginalPosition = MyTransform.localPosition;

		m_vFinishPosition = m_vOriginalPosition;
		m_vFinishPosition.x += i_fLength;

		m_fAnimTimer = 0;

		bool _bWillFail = CheckWillFail(i_fDuration);

		return _bWillFail;
	}

	[Client]
	private void PlayAnim(float i_fDuration, float i_fLength, int i_iHash) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::PlayAnim(System.Single,System.Single,System.Int32)' called on server");
			return;
		}

		float _fAnimSpeed = i_fLength / i_fDuration;

		m_tJockeyAnimator.Play(i_iHash, 0, 0);
		m_tJockeyAnimator.speed = _fAnimSpeed;

		m_tHorseAnimator.Play(i_iHash, 0, 0);
		m_tHorseAnimator.speed = _fAnimSpeed;
	}

	[Client]
	private bool CheckWillFail(float i_fDuration) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::CheckWillFail(System.Single)' called on server");
			return false;
		}

		Vector2 _vMin = new Vector2(m_vFinishPosition.x - MyCollider.size.x, m_vFinishPosition.y);
		Vector2 _vMax = new Vector2(m_vFinishPosition.x, m_vFinishPosition.y + MyCollider.size.y);

		Collider2D _tCollider = Physics2D.OverlapArea(_vMin, _vMax, m_tObjectLayers);
		if(_tCollider != null) {
			// Particles
			ParticlePiece _tParticlePiece = _tCollider.GetComponent<ParticlePiece>();
			if(_tParticlePiece != null) {

				ParticleObject _tParticleObject = _tParticlePiece.GetComponentInParent<ParticleObject>();
				if(_tParticleObject != null) {
					CmdOrDoSpawnParticle(_tParticleObject.gameObject, _tParticlePiece.ParticleIndex);
				}
			}

			AudioHandler.Instance.Stop("amb_crowd_cheer");
			AudioHandler.Instance.PlayNoDelay("amb_crowd_aww");

			CheckFailSounds(_tCollider.gameObject.layer, i_fDuration);
			CheckSetMaterialState(_tCollider.gameObject.layer);
			CmdOrDoCrowdAnimation(false);

			return true;
		} else {
			if(m_iHorseSoundProbability == 100 || (m_iHorseSoundProbability > 0 && UnityEngine.Random.Range(0, 100) < m_iHorseSoundProbability)) {
				AudioHandler.Instance.PlayNoDelay("vox_horse");
			}
		}

		// Only reached on success, so the tutorial closes on the first clear jump or move.
		if(UI_Controller.Instance.IsTutorial()) {
			AudioHandler.Instance.PlayNoDelay("vox_start_horse");
			AudioHandler.Instance.PlayNoDelay("vox_comm_start");
			AudioHandler.Instance.PlayNoDelay("amb_crowd_race");
			UI_Controller.Instance.HideTutorial();
		}
	
		AudioHandler.Instance.PlayNoDelay("trot_horse");
		CmdOrDoCrowdAnimation(true);

		return false;
	}

	[Client]
	private bool CheckJumped(float i_fLength) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::CheckJumped(System.Single)' called on server");
			return false;
		}

		Vector3 _vPosition = MyTransform.localPosition;
		_vPosition.x += i_fLength;

		Vector2 _vMin = new Vector2(_vPosition.x - MyCollider.size.x, _vPosition.y);
		Vector2 _vMax = new Vector2(_vPosition.x, _vPosition.y + MyCollider.size.y);

		Collider2D _tCollider = Physics2D.OverlapArea(_vMin, _vMax, m_tObjectLayers);
		if(_tCollider != null) {
			AudioHandler.Instance.PlayNoDelay("amb_crowd_cheer");

			CheckJumped(_tCollider.gameObject.layer);

			return true;
		}

		return false;
	}

	[Client]
	private void CheckFailSounds(int i_iLayer, float i_fDuration) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::CheckFailSounds(System.Int32,System.Single)' called on server");
			return;
		}

		bool _bContextSound = SaveData.Instance.GetMission(ESaveDataKeyMission.Rated) > 0 && (m_iContextSoundProbability == 100 || (m_iContextSoundProbability > 0 && UnityEngine.Random.Range(0, 100) < m_iContextSoundProbability));

		int _iLayerMask = 1 << i_iLayer;
		if((m_tWaterLayer.value & _iLayerMask) != 0) {
			if(_bContextSound) {
				AudioHandler.Instance.Play("vox_comm_water", i_fDuration);
			}

			AudioHandler.Instance.Play("fol_splash", i_fDuration);
		} else if((m_tAlphaLayer.value & _iLayerMask) != 0) {
			if(_bContextSound) {
				AudioHandler.Instance.Play("vox_comm_bush", i_fDuration);
			}

			AudioHandler.Instance.Play("fol_crash", i_fDuration);
		}

		if(!_bContextSound) {
			bool _bRatingSound = m_iRateSoundProbability == 100 || (m_iRateSoundProbability > 0 && UnityEngine.Random.Range(0, 100) < m_iRateSoundProbability);
			if(!_bRatingSound) {
				AudioHandler.Instance.Play("vox_comm_finish", i_fDuration);
			} else {
				AudioHandler.Instance.Play("vox_comm_rate", i_fDuration);
			}
		}

		// Stop introductory context voice
		AudioHandler.Instance.Stop("vox_comm_start");
		AudioHandler.Instance.Stop("vox_comm_race");
	}

	[Client]
	private void CheckSetMaterialState(int i_iLayer) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::CheckSetMaterialState(System.Int32)' called on server");
			return;
		}

		int _iLayerMask = 1 << i_iLayer;
		if((m_tWaterLayer.value & _iLayerMask) != 0) {
			SetMaterialState(EMaterialState.Water);
		} else if((m_tAlphaLayer.value & _iLayerMask) != 0) {
			SetMaterialState(EMaterialState.Alpha);
		}
	}

	[Client]
	private void CheckJumped(int i_iLayer) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::CheckJumped(System.Int32)' called on server");
			return;
		}

		int _iLayerMask = 1 << i_iLayer;
		if((m_tWaterLayer.value & _iLayerMask) != 0) {
			UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.TotalWaterJumps, 1);
			UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.WaterJumps, 1);
		} else if((m_tAlphaLayer.value & _iLayerMask) != 0) {
			UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.TotalBushJumps, 1);
			UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.BushJumps, 1);
		}
	}

	[Client] 
	private void CheckFail() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::CheckFail()' called on server");
			return;
		}

		Vector3 _vMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0.0f, 0.0f));
		Vector3 _vMin = Camera.main.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f));

		float _fFartherEnd = MyCollider.bounds.center.x + MyCollider.bounds.extents.x;

		// Check if player is beyond screen
		if(_fFartherEnd < _vMin.x || _fFartherEnd > _vMax.x) {
			SetPlayerFailedTimer();
		}
	}

	[Client]
	private void UpdateAmbMisc() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::UpdateAmbMisc()' called on server");
			return;
		}

		if(!AudioHandler.Instance.IsPlaying("amb_misc")) {
			if(m_fMiscAmbTime <= 0.0f) {
				m_fMiscAmbTime = UnityEngine.Random.Range(m_fMinMiscAmbTime, m_fMaxMiscAmbTime);
				AudioHandler.Instance.PlayNoDelay("amb_misc");
			} else {
				m_fMiscAmbTime -= Time.deltaTime;
			}
		}
	}
	
	[Client]
	private void UpdateComm() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::UpdateComm()' called on server");
			return;
		}

		if(!AudioHandler.Instance.IsPlaying("vox_comm_start") &&
			!AudioHandler.Instance.IsPlaying("vox_comm_finish") &&
			!AudioHandler.Instance.IsPlaying("vox_comm_race")) {
			if(m_fCommTime <= 0.0f) {
				m_fCommTime = UnityEngine.Random.Range(m_fMinCommTime, m_fMaxCommTime);
				AudioHandler.Instance.PlayNoDelay("vox_comm_race");
			} else {
				m_fCommTime -= Time.deltaTime;
			}
		}
	}

	[Client]
	private void UpdateFail() {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::UpdateFail()' called on server");
			return;
		}

		// Once m_fFailTimer seconds have passed in Fail, death counters increment, a share
		// screenshot is taken, and the kill request is sent. These run once: the timer is then
		// held below zero until the next fail or ReInit resets it, while the kill is on its way.
		if(m_fAnimTimer > m_fFailTimer) {
			UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.TotalDeaths, 1);
			UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.Deaths, 1);

			UI_Controller.Instance.TakeShareScreenshot();

			MyPlayer.CmdOrDoKill();
			m_fAnimTimer = float.NegativeInfinity;
		} else {
			m_fAnimTimer += Time.deltaTime; 
		}
	}

	[Client]
	private void SetMaterialState(EMaterialState i_eMaterialState) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::SetMaterialState(Player/EMaterialState)' called on server");
			return;
		}

		if(m_eMaterialState != i_eMaterialState) {
			CmdOrDoSetMaterial((int) i_eMaterialState);

			m_eMaterialState = i_eMaterialState;
		}
	}

	[Client]
	private void SetPlayerState(EPlayerState i_ePlayerState) {
		if(!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::SetPlayerState(Player/EPlayerState)' called on server");
			return;
		}
				
		if(m_ePlayerState != i_ePlayerState) {
			m_ePlayerState = i_ePlayerState;
		}
	}

	// Commands
	private void CmdOrDoSpawnParticle(GameObject i_tParticleObject, int i_iParticleIndex) {
		if(!isServer) {
			CallCmdSpawnParticle(i_tParticleObject, i_iParticleIndex);
		} else {
			SpawnParticle(i_tParticleObject, i_iParticleIndex);
		}
	}

	[Command]
	private void CmdSpawnParticle(GameObject i_tParticleObject, int i_iParticleIndex) {
		SpawnParticle(i_tParticleObject, i_iParticleIndex);
	}
	
	[Server]
	private void SpawnParticle(GameObject i_tParticleObject, int i_iParticleIndex) {
		if(!NetworkServer.active) {
			Debug.LogWarning("[Server] function 'System.Void Player::SpawnParticle(UnityEngine.GameObject,System.Int32)' called on client");
			return;
		}

		ParticleObject _tParticleObject = i_tParticleObject.GetComponent<ParticleObject>();

		if(_tParticleObject != null) {
			// Spawn particles on to server
			_tParticleObject.RpcAndDoPlay(i_iParticleIndex);
		}
	}

	private void CmdOrDoCollectCoin(GameObject i_tCoinObject, int i_iCoinIndex) {
		if(!isServer) {
			CallCmdCollectCoin(i_tCoinObject, i_iCoinIndex);
		} else {
			CollectCoin(i_tCoinObject, i_iCoinIndex);
		}
	}

	[Command]
	private void CmdCollectCoin(GameObject i_tCoinObject, int i_iCoinIndex) {
		CollectCoin(i_tCoinObject, i_iCoinIndex);
	}

	[Server]
	private void CollectCoin(GameObject i_tCoinObject, int i_iCoinIndex) {
		if(!NetworkServer.active) {
			Debug.LogWarning("[Server] function 'System.Void Player::CollectCoin(UnityEngine.GameObject,System.Int32)' called on client");
			return;
		}

		CoinObject _tCoinObject = i_tCoinObject.GetComponent<CoinObject>();

		if(_tCoinObject != null) {
			_tCoinObject.RpcAndDoHide(i_iCoinIndex);
		}
	}

	/// <summary>
	/// Like the other CmdOrDo methods, this tests isServer first: a host goes straight to the Rpc,
	/// and a remote client sends the command.
	/// </summary>
	public void CmdOrDoPlayParticle(int i_iParticle) {
		if(isServer) {
			RpcAndDoPlayParticle(i_iParticle);
		} else {
			CallCmdPlayParticle(i_iParticle);
		}
	}

	[Command]
	private void CmdPlayParticle(int i_iParticle) {
		RpcAndDoPlayParticle(i_iParticle);
	}

	[Server]
	private void RpcAndDoPlayParticle(int i_iParticle) {
		if(!NetworkServer.active) {
			Debug.LogWarning("[Server] function 'System.Void Player::RpcAndDoPlayParticle(System.Int32)' called on client");
			return;
		}

		CallRpcPlayParticle(i_iParticle);
	}
	
	[ClientRpc]
	private void RpcPlayParticle(int i_iParticle) {
		PlayParticle(i_iParticle);
	}

	/// <summary>
	/// Emits from every entry with a matching id. An id with no entry does nothing.
	/// </summary>
	private void PlayParticle(int i_iParticle) {
		if(m_tPlayerParticles.Length > 0) {
			foreach(TPlayerParticle _tPlayerParticle in m_tPlayerParticles) {
				if(_tPlayerParticle.m_iId == i_iParticle) {
					_tPlayerParticle.ParticleSystem.Emit(_tPlayerParticle.m_iNumParticles);
				}
			}
		}
	}

	public void CmdOrDoPlaySound(int i_iSound) {
		if(isServer) {
			RpcAndDoPlaySound(i_iSound);
		} else {
			CallCmdPlaySound(i_iSound);
		}
	}

	[Command]
	private void CmdPlaySound(int i_iSound) {
		RpcAndDoPlaySound(i_iSound);
	}

	[Server]
	private void RpcAndDoPlaySound(int i_iSound) {
		if(!NetworkServer.active) {
			Debug.LogWarning("[Server] function 'System.Void Player::RpcAndDoPlaySound(System.Int32)' called on client");
			return;
		}

		CallRpcPlaySound(i_iSound);
	}
	
	[ClientRpc]
	private void RpcPlaySound(int i_iSound) {
		PlaySound(i_iSound);
	}
	
	/// <summary>
	/// Plays every clip whose id matches, looked up by clip name in AudioHandler.
	/// </summary>
	private void PlaySound(int i_iSound) {
		if(m_tPlayerSounds.Length > 0) {
			foreach(TPlayerSound _tPlayerSound in m_tPlayerSounds) {
				if(_tPlayerSound.m_iId == i_iSound) {
					AudioHandler.Instance.PlayNoDelay(_tPlayerSound.m_tAudioClip.name);
				}
			}
		}
	}

	private void CmdOrDoCrowdAnimation(bool i_bYay) {
		if(isServer) {
			RpcAndDoCrowdAnimation(i_bYay);
		} else {
			CallCmdCrowdAnimation(i_bYay);
		}
	}
	
	[Command]
	private void CmdCrowdAnimation(bool i_bYay) {
		RpcAndDoCrowdAnimation(i_bYay);
	}
	
	[Server]
	private void RpcAndDoCrowdAnimation(bool i_bYay) {
		if(!NetworkServer.active) {
			Debug.LogWarning("[Server] function 'System.Void Player::RpcAndDoCrowdAnimation(System.Boolean)' called on client");
			return;
		}

		CallRpcCrowdAnimation(i_bYay);
	}
	
	[ClientRpc]
	private void RpcCrowdAnimation(bool i_bYay) {
		CrowdAnimation(i_bYay);
	}

	/// <summary>
	/// False plays the crowd's Neigh reaction and true plays Yay.
	/// </summary>
	private void CrowdAnimation(bool i_bYay) {
		if(!i_bYay) {
			m_tCrowdController.Neigh();
		} else {
			m_tCrowdController.Yay();
		}
	}

	private void CmdOrDoSetMaterial(int i_iMaterial) {
		if(isServer) {
			RpcAndDoSetMaterial(i_iMaterial);
		} else {
			CallCmdSetMaterial(i_iMaterial);
		}
	}
	
	[Command]
	private void CmdSetMaterial(int i_iMaterial) {
		RpcAndDoSetMaterial(i_iMaterial);
	}
	
	[Server]
	private void RpcAndDoSetMaterial(int i_iMaterial) {
		if(!NetworkServer.active) {
			Debug.LogWarning("[Server] function 'System.Void Player::RpcAndDoSetMaterial(System.Int32)' called on client");
			return;
		}

		CallRpcSetMaterial(i_iMaterial);
	}
	
	[ClientRpc]
	private void RpcSetMaterial(int i_iMaterial) {
		SetMaterial(i_iMaterial);
	}

	/// <summary>
	/// For any non-Default state, the shadow gets the Opaque entry's material and the horse gets
	/// the matching entry's. For Default, both get the Default entry's. A later entry with the same
	/// state overwrites an earlier one, and the jockey renderers are never changed.
	/// </summary>
	private void SetMaterial(int i_iMaterial) {
		EMaterialState _eMaterialState = (EMaterialState) i_iMaterial;

		foreach(TPlayerMaterials _tPlayerMaterial in m_tPlayerMaterials) {
			if(_eMaterialState != EMaterialState.Default) {
				if(_tPlayerMaterial.m_eMaterialState == EMaterialState.Opaque) {
					m_tHorseShadowRenderer.sharedMaterial = _tPlayerMaterial.m_tMaterial;
				}

				if(_tPlayerMaterial.m_eMaterialState == _eMaterialState) {
					m_tHorseRenderer.sharedMaterial = _tPlayerMaterial.m_tMaterial;
				}
			} else {
				if(_tPlayerMaterial.m_eMaterialState == _eMaterialState) {
					m_tHorseShadowRenderer.sharedMaterial = _tPlayerMaterial.m_tMaterial;
					m_tHorseRenderer.sharedMaterial = _tPlayerMaterial.m_tMaterial;
				}
			}
		}
	}
	
	private void UNetVersion() {
	}

	/// <summary>
	/// Server-side entry point for a received command. It reads the arguments in the order
	/// CallCmdSpawnParticle wrote them and dispatches to the Player instance.
	/// </summary>
	protected static void InvokeCmdCmdSpawnParticle(NetworkBehaviour obj, NetworkReader reader) {
		if(!NetworkServer.active) {
			Debug.LogError("Command CmdSpawnParticle called on client.");
			return;
		}
		((Player)obj).CmdSpawnParticle(reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
	}
	
	/// <summary>
	/// Reads the coin object and index in the order CallCmdCollectCoin wrote them.
	/// </summary>
	protected static void InvokeCmdCmdCollectCoin(NetworkBehaviour obj, NetworkReader reader) {
		if(!NetworkServer.active) {
			Debug.LogError("Command CmdCollectCoin called on client.");
			return;
		}
		((Player)obj).CmdCollectCoin(reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
	}
	
	protected static void InvokeCmdCmdPlayParticle(NetworkBehaviour obj, NetworkReader reader) {
		if(!NetworkServer.active) {
			Debug.LogError("Command CmdPlayParticle called on client.");
			return;
		}
		((Player)obj).CmdPlayParticle((int)reader.ReadPackedUInt32());
	}
	
	protected static void InvokeCmdCmdPlaySound(NetworkBehaviour obj, NetworkReader reader) {
		if(!NetworkServer.active) {
			Debug.LogError("Command CmdPlaySound called on client.");
			return;
		}
		((Player)obj).CmdPlaySound((int)reader.ReadPackedUInt32());
	}
	
	/// <summary>
	/// Reads a single boolean, matching the Write(bool) in CallCmdCrowdAnimation.
	/// </summary>
	protected static void InvokeCmdCmdCrowdAnimation(NetworkBehaviour obj, NetworkReader reader) {
		if(!NetworkServer.active) {
			Debug.LogError("Command CmdCrowdAnimation called on client.");
			return;
		}
		((Player)obj).CmdCrowdAnimation(reader.ReadBoolean());
	}
	
	protected static void InvokeCmdCmdSetMaterial(NetworkBehaviour obj, NetworkReader reader) {
		if(!NetworkServer.active) {
			Debug.LogError("Command CmdSetMaterial called on client.");
			return;
		}
		((Player)obj).CmdSetMaterial((int)reader.ReadPackedUInt32());
	}
	
	/// <summary>
	/// On a host it calls the command in place. Otherwise it writes the header values, this
	/// command's registered id, the object's netId and then the arguments, and sends them on
	/// channel 0.
	/// </summary>
	public void CallCmdSpawnParticle(GameObject i_tParticleObject, int i_iParticleIndex) {
		if(!NetworkClient.active) {
			Debug.LogError("Command function CmdSpawnParticle called on server.");
			return;
		}
		
		if(isServer) {
			CmdSpawnParticle(i_tParticleObject, i_iParticleIndex);
			return;
		}
		
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdSpawnParticle);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(i_tParticleObject);
		networkWriter.WritePackedUInt32((uint)i_iParticleIndex);
		SendCommandInternal(networkWriter, 0, "CmdSpawnParticle");
	}

	/// <summary>
	/// Same layout as CallCmdSpawnParticle. The coin index goes as a packed unsigned integer and is
	/// cast back to int on reading.
	/// </summary>
	public void CallCmdCollectCoin(GameObject i_tCoinObject, int i_iCoinIndex) {
		if(!NetworkClient.active) {
			Debug.LogError("Command function CmdCollectCoin called on server.");
			return;
		}
		
		if(isServer) {
			CmdCollectCoin(i_tCoinObject, i_iCoinIndex);
			return;
		}
		
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdCollectCoin);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(i_tCoinObject);
		networkWriter.WritePackedUInt32((uint)i_iCoinIndex);
		SendCommandInternal(networkWriter, 0, "CmdCollectCoin");
	}
	
	public void CallCmdPlayParticle(int i_iParticle) {
		if(!NetworkClient.active) {
			Debug.LogError("Command function CmdPlayParticle called on server.");
			return;
		}
		
		if(isServer) {
			CmdPlayParticle(i_iParticle);
			return;
		}
		
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdPlayParticle);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)i_iParticle);
		SendCommandInternal(networkWriter, 0, "CmdPlayParticle");
	}
	
	public void CallCmdPlaySound(int i_iSound) {
		if(!NetworkClient.active) {
			Debug.LogError("Command function CmdPlaySound called on server.");
			return;
		}
		
		if(isServer) {
			CmdPlaySound(i_iSound);
			return;
		}
		
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdPlaySound);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)i_iSound);
		SendCommandInternal(networkWriter, 0, "CmdPlaySound");
	}
	
	public void CallCmdCrowdAnimation(bool i_bYay) {
		if(!NetworkClient.active) {
			Debug.LogError("Command function CmdCrowdAnimation called on server.");
			return;
		}
		
		if(isServer) {
			CmdCrowdAnimation(i_bYay);
			return;
		}
		
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdCrowdAnimation);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(i_bYay);
		SendCommandInternal(networkWriter, 0, "CmdCrowdAnimation");
	}
	
	public void CallCmdSetMaterial(int i_iMaterial) {
		if(!NetworkClient.active) {
			Debug.LogError("Command function CmdSetMaterial called on server.");
			return;
		}
		
		if(isServer) {
			CmdSetMaterial(i_iMaterial);
			return;
		}
		
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdSetMaterial);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)i_iMaterial);
		SendCommandInternal(networkWriter, 0, "CmdSetMaterial");
	}
	
	/// <summary>
	/// Client-side entry point for an Rpc. It reads the particle id as written by
	/// CallRpcPlayParticle.
	/// </summary>
	protected static void InvokeRpcRpcPlayParticle(NetworkBehaviour obj, NetworkReader reader) {
		if(!NetworkClient.active) {
			Debug.LogError("RPC RpcPlayParticle called on server.");
			return;
		}
		((Player)obj).RpcPlayParticle((int)reader.ReadPackedUInt32());
	}
	
	protected static void InvokeRpcRpcPlaySound(NetworkBehaviour obj, NetworkReader reader) {
		if(!NetworkClient.active) {
			Debug.LogError("RPC RpcPlaySound called on server.");
			return;
		}
		((Player)obj).RpcPlaySound((int)reader.ReadPackedUInt32());
	}
	
	protected static void InvokeRpcRpcCrowdAnimation(NetworkBehaviour obj, NetworkReader reader) {
		if(!NetworkClient.active) {
			Debug.LogError("RPC RpcCrowdAnimation called on server.");
			return;
		}
		((Player)obj).RpcCrowdAnimation(reader.ReadBoolean());
	}
	
	protected static void InvokeRpcRpcSetMaterial(NetworkBehaviour obj, NetworkReader reader) {
		if(!NetworkClient.active) {
			Debug.LogError("RPC RpcSetMaterial called on server.");
			return;
		}
		((Player)obj).RpcSetMaterial((int)reader.ReadPackedUInt32());
	}
	
	/// <summary>
	/// Server only. It writes the Rpc header, its registered id, netId and argument, and sends them
	/// on channel 0 to the clients.
	/// </summary>
	public void CallRpcPlayParticle(int i_iParticle) {
		if(!NetworkServer.active) {
			Debug.LogError("RPC Function RpcPlayParticle called on client.");
			return;
		}
		
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcPlayParticle);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)i_iParticle);
		SendRPCInternal(networkWriter, 0, "RpcPlayParticle");
	}
	
	public void CallRpcPlaySound(int i_iSound) {
		if(!NetworkServer.active) {
			Debug.LogError("RPC Function RpcPlaySound called on client.");
			return;
		}
		
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcPlaySound);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)i_iSound);
		SendRPCInternal(networkWriter, 0, "RpcPlaySound");
	}
	
	public void CallRpcCrowdAnimation(bool i_bYay) {
		if(!NetworkServer.active) {
			Debug.LogError("RPC Function RpcCrowdAnimation called on client.");
			return;
		}
		
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcCrowdAnimation);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(i_bYay);
		SendRPCInternal(networkWriter, 0, "RpcCrowdAnimation");
	}
	
	public void CallRpcSetMaterial(int i_iMaterial) {
		if(!NetworkServer.active) {
			Debug.LogError("RPC Function RpcSetMaterial called on client.");
			return;
		}
		
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcSetMaterial);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)i_iMaterial);
		SendRPCInternal(networkWriter, 0, "RpcSetMaterial");
	}
	
	/// <summary>
	/// Each id must be the same in the static registration and in its Call method, or incoming
	/// messages will not reach their handler.
	/// </summary>
	private static int kCmdCmdSpawnParticle = 1569515872;
	private static int kCmdCmdCollectCoin = -905301798;
	private static int kCmdCmdPlayParticle = 887478203;
	private static int kRpcRpcPlayParticle = 970910353;
	private static int kCmdCmdPlaySound = -1855851526;
	private static int kRpcRpcPlaySound = 846184676;
	private static int kCmdCmdCrowdAnimation = -1576268040;
	private static int kRpcRpcCrowdAnimation = 1292616782;
	private static int kCmdCmdSetMaterial = -469674584;
	private static int kRpcRpcSetMaterial = 2026868754;
	
	/// <summary>
	/// Runs once for the type and maps every command and Rpc id to the static method that decodes
	/// it.
	/// </summary>
	static Player() {
		NetworkBehaviour.RegisterCommandDelegate(typeof(Player), kCmdCmdSpawnParticle, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSpawnParticle));
		NetworkBehaviour.RegisterCommandDelegate(typeof(Player), kCmdCmdCollectCoin, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdCollectCoin));
		NetworkBehaviour.RegisterCommandDelegate(typeof(Player), kCmdCmdPlayParticle, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdPlayParticle));
		NetworkBehaviour.RegisterCommandDelegate(typeof(Player), kCmdCmdPlaySound, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdPlaySound));
		NetworkBehaviour.RegisterCommandDelegate(typeof(Player), kCmdCmdCrowdAnimation, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdCrowdAnimation));
		NetworkBehaviour.RegisterCommandDelegate(typeof(Player), kCmdCmdSetMaterial, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSetMaterial));
		NetworkBehaviour.RegisterRpcDelegate(typeof(Player), kRpcRpcPlayParticle, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPlayParticle));
		NetworkBehaviour.RegisterRpcDelegate(typeof(Player), kRpcRpcPlaySound, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPlaySound));
		NetworkBehaviour.RegisterRpcDelegate(typeof(Player), kRpcRpcCrowdAnimation, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcCrowdAnimation));
		NetworkBehaviour.RegisterRpcDelegate(typeof(Player), kRpcRpcSetMaterial, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSetMaterial));
		NetworkCRC.RegisterBehaviour("Player", 0);
	}
	
	// Use this for synchronization
	public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
		bool _bRet = default(bool);
		return _bRet;
	}
	
	// Use this for receiving network message
	public override void OnDeserialize(NetworkReader reader, bool initialState) {
	}
}
