/*
 * Runs the player as a state machine in FixedUpdate. A move request is accepted only when the
 * player is still and the game is idle; it detaches the player from its block and enters MOVE.
 * While moving, three parallel rays are cast ahead every step, the nearest hit sets
 * collisionMoveTarget, and the player slides toward it. On arrival the hit's tag is stored and the
 * state becomes CALCULATING_STATE, which either reattaches the player to a block, taking that
 * block off the ray layer, or ends the game on a spike or death border. Start attaches the player
 * to the block tagged StartBlock.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	/// <summary>
	/// Half extents of the character box. Rays start on its edges, and targets are offset by these
	/// values so the box edge, not the centre, meets the surface.
	/// </summary>
	private const float CHARACTER_HALF_WIDTH = 0.48f;
	private const float CHARACTER_HALF_HEIGHT = 0.63f;
	private const float RAY_DISTANCE = 80.0f;
	private const float INTERPOLATE_POSITION_VALUE = 0.0f;
	/// <summary>
	/// Starting best distance in calculateNearestTargetPosition; any real hit within RAY_DISTANCE
	/// is smaller.
	/// </summary>
	private const int INFINITE = 9999999;

	/// <summary>
	/// Direction codes for movingDirection, which holds -1 until a move method sets one.
	/// </summary>
	private const int UP = 1;
	private const int DOWN = 2;
	private const int RIGHT = 3;
	private const int LEFT = 4;

	/// <summary>
	/// The player counts as arrived when closer than this to collisionMoveTarget.
	/// </summary>
	private const float ARRIVED_INTERPOLATION_VALUE = 0.05f;


	// Working unit
	public State state;

	private Transform playerTrans;
	private SpriteRenderer playerSprite;
	private ParticleSystem playerTrailParticle;

	// Speed of player
	public float moveSpeed;

	// Check whether player moving
	public bool isMoving = false;

	// Cast ray for direction of movement
	// And set comparable value to intrest RaycastHit2D
	private RaycastHit2D upRightHit;
	private RaycastHit2D upCenterHit;
	private RaycastHit2D upLeftHit;

	private RaycastHit2D downRightHit;
	private RaycastHit2D downCenterHit;
	private RaycastHit2D downLeftHit;

	private RaycastHit2D rightUpHit;
	private RaycastHit2D rightCenterHit;
	private RaycastHit2D rightDownHit;

	private RaycastHit2D leftUpHit;
	private RaycastHit2D leftCenterHit;
	private RaycastHit2D leftDownHit;

	/// <summary>
	/// Hit chosen by the last calculateNearestTargetPosition. On arrival its collider supplies the
	/// collision tag and transform.
	/// </summary>
	private RaycastHit2D nearestHit;

	// Holding preious collider
	private Collider2D previousCollider;

	// Cast point of one and other side to player's center
	private Vector2 upOriginPos = Vector2.zero;
	private Vector2 downOriginPos = Vector2.zero;
	private Vector2 rightOriginPos = Vector2.zero;
	private Vector2 leftOriginPos = Vector2.zero;

	// Ray cast to infinite point
	private Vector2 infinitePoint = new Vector2 (999999, 999999);

	// Vector target to move collide with other
	private Vector2 collisionMoveTarget = Vector2.zero;

	// Which direction moving
	private int movingDirection = -1;

	// Collision target
	private Transform collisionTargetTrans;
	private string collisionTargetTag;
	/// <summary>
	/// Covers only the Collision layer, so a block moved to Default by ignoreCurrentBlockCollider
	/// drops out of every ray.
	/// </summary>
	private int collisionLayerMask;
	private Transform previousCollisionTargetTrans;

	// This is for player color
	private Color NORMAL = new Color (1, 1, 1, 1);
	/// <summary>
	/// Both colours are opaque white, so switching between them leaves the sprite's tint unchanged.
	/// </summary>
	private Color SHADOWING = new Color (1, 1, 1, 1);

	// Four Way Bound detector
	private FourWayBoundDetector nearDetector;


	private BoxCollider2D playerCollider;

	// Animation curve for player lerp speed
	public AnimationCurve movingCurve;

	private Rigidbody2D playerRigidbody;

	// anim on collision
	public SquashAndStretch arriveAnim;

	// Scale animation related
	private Vector2 maxDownScale = new Vector2 (1.1f, 0.3f);
	private bool isScaleUp = true;
	private float scaleChangeSpeed = 50f;

	// north, south range value
	private float boundaryX;
	private float boundaryY;


	void Start() {

		init ();

		initPlayerAboutStartBlock ();
	}

	private void init() {
		playerTrans = transform;
		collisionLayerMask = LayerMask.GetMask ("Collision");
		nearDetector = GetComponent<FourWayBoundDetector> ();
		playerSprite = GetComponent<SpriteRenderer>();
	}

	private void initPlayerAboutStartBlock(){
		// Needs an object tagged StartBlock with a BoxCollider2D among its children; otherwise
		// this line dereferences null.
		collisionTargetTrans = GameObject.FindGameObjectWithTag ("StartBlock").GetComponentInChildren<BoxCollider2D> ().transform;
		collisionTargetTrans.GetComponentInParent<Block> ().init (2, new Vector2 (0, 30), Vector2.up);
		// Taking the start block off the Collision layer keeps the first move's rays from hitting
		// the block the player stands on.
		attachToBlock ();
		ignoreCurrentBlockCollider ();
	}



	void FixedUpdate () {

		// Nothing runs unless the game is IDLE, so in any other game state the player stays frozen
		// in its current state.
		if (GameManager.instance.gameState.Equals (GameState.IDLE)) {
			if (state.Equals (State.IDLE)) {
				return;

			} else if (state.Equals (State.MOVE)) {
				if (isMoving) {
					move ();
					ifIsArrivedCollisionTargetStateToCalculateState ();
					playerSprite.color = NORMAL;
				}

			} else if (state.Equals (State.CALCULATING_STATE)) {
				// Any block tag ("Block", BlockOne..BlockFive) attaches; a tag other than a block,
				// Spike or CharDeathBorder leaves the state at CALCULATING_STATE.
				if (collisionTargetTag.StartsWith ("Block")) {
					// Only the "Block" prefix is checked, so every block variant attaches the same
					// way.
					stopAndAttachBlock ();
					playerSprite.color = SHADOWING;
				
				} else if (collisionTargetTag.Equals ("Spike")) {
					GameManager.instance.endGame ();

				} else if (collisionTargetTag.Equals ("CharDeathBorder")) {
					GameManager.instance.endGame ();
				}

			} else if (state.Equals (State.HITTED_BOSS)) {
				// Do nothing
			}
		}
	}
	/// <summary>
	/// Rays and the target are recomputed on every step, so a block entering or leaving the path
	/// changes the target mid-move. The step length is movingCurve evaluated at absolute Time.time,
	/// times moveSpeed, with no deltaTime factor.
	/// </summary>
	private void move() {
		castRayToMovingDirection ();
		calculateNearestTargetPosition ();
		playerTrans.position = Vector2.MoveTowards (playerTrans.position, collisionMoveTarget,
			movingCurve.Evaluate (Time.time) * moveSpeed);
	}

	private void ifIsArrivedCollisionTargetStateToCalculateState() {
		if (isArrivedTargetPosition ()) {
			state = State.CALCULATING_STATE;
			// The tag and transform stored here are read on the next FixedUpdate by the
			// CALCULATING_STATE branch.
			collisionTargetTag = nearestHit.collider.tag;
			collisionTargetTrans = nearestHit.collider.gameObject.transform;
			playArriveAnim ();
		}
	}

	private void playArriveAnim() {
		// Vertical moves play the UP_DOWN_SIDE squash, horizontal moves the RIGHT_LEFT_SIDE one.
		if (movingDirection.Equals (UP) || movingDirection.Equals (DOWN)) {
			arriveAnim.playAnim (SquashAndStretch.UP_DOWN_SIDE);
		} else {
			arriveAnim.playAnim (SquashAndStretch.RIGHT_LEFT_SIDE);
		}
	}

	private void stopAndAttachBlock() {
		stopPlayer ();
		state = State.IDLE;
		// Attach comes before ignore because ignoreCurrentBlockCollider reads
		// collisionTargetTrans, puts the previously ignored block back on Collision, and records
		// this block as the previous one.
		attachToBlock ();
		ignoreCurrentBlockCollider ();

	}


	// To find nearest target position;
	private void castRayToMovingDirection() {
		// Each case casts three parallel rays of length RAY_DISTANCE from the leading edge: from
		// both corners and from the middle. Moving UP from (0, 0), the origins are (0.48, 0.63),
		// (0, 0.63) and (-0.48, 0.63).
		switch (movingDirection) {
		case UP:
			upOriginPos = new Vector2(playerTrans.position.x + CHARACTER_HALF_WIDTH,
				playerTrans.position.y + CHARACTER_HALF_HEIGHT);
			upRightHit = Physics2D.Raycast (upOriginPos, Vector2.up, RAY_DISTANCE, collisionLayerMask);

			upOriginPos = new Vector2(playerTrans.position.x,
				playerTrans.position.y + CHARACTER_HALF_HEIGHT);
			upCenterHit = Physics2D.Raycast (upOriginPos, Vector2.up, RAY_DISTANCE, collisionLayerMask);

			upOriginPos = new Vector2 (playerTrans.position.x - CHARACTER_HALF_WIDTH,
				playerTrans.position.y + CHARACTER_HALF_HEIGHT);
			upLeftHit = Physics2D.Raycast (upOriginPos, Vector2.up, RAY_DISTANCE, collisionLayerMask);
			break;

		case DOWN:
			downOriginPos = new Vector2(playerTrans.position.x + CHARACTER_HALF_WIDTH,
				playerTrans.position.y - CHARACTER_HALF_HEIGHT);
			downRightHit = Physics2D.Raycast (downOriginPos, Vector2.down, RAY_DISTANCE, collisionLayerMask);

			downOriginPos = new Vector2(playerTrans.position.x,
				playerTrans.position.y - CHARACTER_HALF_HEIGHT);
			downCenterHit = Physics2D.Raycast (downOriginPos, Vector2.down, RAY_DISTANCE, collisionLayerMask);

			downOriginPos = new Vector2(playerTrans.position.x - CHARACTER_HALF_WIDTH,
				playerTrans.position.y - CHARACTER_HALF_HEIGHT);
			downLeftHit = Physics2D.Raycast (downOriginPos, Vector2.down, RAY_DISTANCE, collisionLayerMask);
			break;

		case RIGHT:
			rightOriginPos = new Vector2(playerTrans.position.x + CHARACTER_HALF_WIDTH,
				playerTrans.position.y + CHARACTER_HALF_HEIGHT);
			rightUpHit = Physics2D.Raycast (rightOriginPos, Vector2.right, RAY_DISTANCE, collisionLayerMask);

			rightOriginPos = new Vector2(playerTrans.position.x + CHARACTER_HALF_WIDTH,
				playerTrans.position.y);
			rightCenterHit = Physics2D.Raycast (rightOriginPos, Vector2.right, RAY_DISTANCE, collisionLayerMask);

			rightOriginPos = new Vector2(playerTrans.position.x + CHARACTER_HALF_WIDTH,
				playerTrans.position.y - CHARACTER_HALF_HEIGHT);
			rightDownHit = Physics2D.Raycast (rightOriginPos, Vector2.right, RAY_DISTANCE, collisionLayerMask);
			break;

		case LEFT:
			leftOriginPos = new Vector2(playerTrans.position.x - CHARACTER_HALF_WIDTH,
				playerTrans.position.y + CHARACTER_HALF_HEIGHT);
			leftUpHit = Physics2D.Raycast (leftOriginPos, Vector2.left, RAY_DISTANCE, collisionLayerMask);

			leftOriginPos = new Vector2(playerTrans.position.x - CHARACTER_HALF_WIDTH,
				playerTrans.position.y);
			leftCenterHit = Physics2D.Raycast (leftOriginPos, Vector2.left, RAY_DISTANCE, collisionLayerMask);

			leftOriginPos = new Vector2(playerTrans.position.x - CHARACTER_HALF_WIDTH,
				playerTrans.position.y - CHARACTER_HALF_HEIGHT);
			leftDownHit = Physics2D.Raycast (leftOriginPos, Vector2.left, RAY_DISTANCE, collisionLayerMask);
			break;
		}
	}
	/// <summary>
	/// Each hit point is shifted back by the half extents so the box edge rests on the surface,
	/// lined up with the ray it came from. The target closest to the player's centre wins. Moving
	/// UP from (0, 0) with the right ray hitting at (0.48, 5.63) gives target (0, 5) at distance 5.
	/// The comparison is strict, so on a tie the earlier ray is kept.
	/// </summary>
	private void calculateNearestTargetPosition(){
		// If no ray hits, collisionMoveTarget and nearestHit keep their previous values.
		float nearestPosition = INFINITE;
		switch (movingDirection) {

		case UP:
			if (upRightHit.collider != null) {
				collisionMoveTarget = new Vector2(upRightHit.point.x - CHARACTER_HALF_WIDTH,
					upRightHit.point.y - CHARACTER_HALF_HEIGHT);
				nearestPosition = Vector2.Distance (playerTrans.position, collisionMoveTarget);
				nearestHit = upRightHit;
			}
			if (upCenterHit.collider != null) {
				float temp = Vector2.Distance (playerTrans.position, new Vector2(upCenterHit.point.x,
					upCenterHit.point.y - CHARACTER_HALF_HEIGHT));
				if(nearestPosition > temp) {
					collisionMoveTarget = new Vector2(upCenterHit.point.x,
						upCenterHit.point.y - CHARACTER_HALF_HEIGHT);
					nearestPosition = temp;
					nearestHit = upCenterHit;
				}
			}
			if (upLeftHit.collider != null) {
				float temp = Vector2.Distance (playerTrans.position, new Vector2(upLeftHit.point.x + CHARACTER_HALF_WIDTH,
					upLeftHit.point.y - CHARACTER_HALF_HEIGHT));
				if(nearestPosition > temp) {
					collisionMoveTarget = new Vector2(upLeftHit.point.x + CHARACTER_HALF_WIDTH,
						upLeftHit.point.y - CHARACTER_HALF_HEIGHT);
					nearestPosition = temp;
					nearestHit = upLeftHit;
				}
			}
			break;

		case DOWN:
			if (downRightHit.collider != null) {
				collisionMoveTarget = new Vector2 (downRightHit.point.x - CHARACTER_HALF_WIDTH,
					downRightHit.point.y + CHARACTER_HALF_HEIGHT);
				nearestPosition = Vector2.Distance (playerTrans.position, collisionMoveTarget);
				nearestHit = downRightHit;
			}
			if (downCenterHit.collider != null) {
				float temp = Vector2.Distance (playerTrans.position, new Vector2(downCenterHit.point.x,
					downCenterHit.point.y + CHARACTER_HALF_HEIGHT));
				if (nearestPosition > temp) {
					collisionMoveTarget = new Vector2 (downCenterHit.point.x,
						downCenterHit.point.y + CHARACTER_HALF_HEIGHT);
					nearestPosition = temp;
					nearestHit = downCenterHit;
				}
			}
			if (downLeftHit.collider != null) {
				float temp = Vector2.Distance (playerTrans.position, new Vector2(downLeftHit.point.x + CHARACTER_HALF_WIDTH,
					downLeftHit.point.y + CHARACTER_HALF_HEIGHT));
				if (nearestPosition > temp) {
					collisionMoveTarget = new Vector2 (downLeftHit.point.x + CHARACTER_HALF_WIDTH,
						downLeftHit.point.y + CHARACTER_HALF_HEIGHT);
					nearestPosition = temp;
					nearestHit = downLeftHit;
				}
			}
			break;

		case RIGHT:
			if (rightUpHit.collider != null) {
				collisionMoveTarget = new Vector2 (rightUpHit.point.x - CHARACTER_HALF_WIDTH,
					rightUpHit.point.y - CHARACTER_HALF_HEIGHT);
				nearestPosition = Vector2.Distance (playerTrans.position, collisionMoveTarget);
				nearestHit = rightUpHit;
			}
			if (rightCenterHit.collider != null) {
				float temp = Vector2.Distance (playerTrans.position, new Vector2(rightCenterHit.point.x - CHARACTER_HALF_WIDTH,
					rightCenterHit.point.y));
				if (nearestPosition > temp) {
					collisionMoveTarget = new Vector2 (rightCenterHit.point.x - CHARACTER_HALF_WIDTH,
						rightCenterHit.point.y);
					nearestPosition = temp;
					nearestHit = rightCenterHit;
				}
			}
			if (rightDownHit.collider != null) {
				float temp = Vector2.Distance (playerTrans.position, new Vector2(rightDownHit.point.x - CHARACTER_HALF_WIDTH,
					rightDownHit.point.y + CHARACTER_HALF_HEIGHT));
				if (nearestPosition > temp) {
					collisionMoveTarget = new Vector2 (rightDownHit.point.x - CHARACTER_HALF_WIDTH,
						rightDownHit.point.y + CHARACTER_HALF_HEIGHT);
					nearestPosition = temp;
					nearestHit = rightDownHit;
				}
			}
			break;

		case LEFT:
			if (leftUpHit.collider != null) {
				collisionMoveTarget = new Vector2 (leftUpHit.point.x +  CHARACTER_HALF_WIDTH,
					leftUpHit.point.y - CHARACTER_HALF_HEIGHT);
				nearestPosition = Vector2.Distance (playerTrans.position, collisionMoveTarget);
				nearestHit = leftUpHit;
			}
			if (leftCenterHit.collider != null) {
				float temp = Vector2.Distance (playerTrans.position, new Vector2(leftCenterHit.point.x + CHARACTER_HALF_WIDTH,
					leftCenterHit.point.y));
				if (nearestPosition > temp) {
					collisionMoveTarget = new Vector2 (leftCenterHit.point.x + CHARACTER_HALF_WIDTH,
						leftCenterHit.point.y);
					nearestPosition = temp;
					nearestHit = leftCenterHit;
				}
			}
			if (leftDownHit.collider != null) {
				float temp = Vector2.Distance (playerTrans.position, new Vector2(leftDownHit.point.x + CHARACTER_HALF_WIDTH,
					leftDownHit.point.y + CHARACTER_HALF_HEIGHT));
				if (nearestPosition > temp) {
					collisionMoveTarget = new Vector2 (leftDownHit.point.x + CHARACTER_HALF_WIDTH,
						leftDownHit.point.y + CHARACTER_HALF_HEIGHT);
					nearestPosition = temp;
					nearestHit = leftDownHit;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Converting to Vector2 drops z, so only the x/y gap is measured.
	/// </summary>
	private bool isArrivedTargetPosition() {
		Vector2 now = playerTrans.position;
		float dist = Vector2.Distance (now, collisionMoveTarget);
		if (dist < ARRIVED_INTERPOLATION_VALUE) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Eases localScale toward one or toward maxDownScale by deltaTime × 50 on each call; scaleUp
	/// and scaleDown only choose the target.
	/// </summary>
	private void changeScale(){
		if (isScaleUp) {
			playerTrans.localScale = Vector2.Lerp (playerTrans.localScale, Vector2.one, Time.deltaTime * scaleChangeSpeed);
		} else {
			playerTrans.localScale = Vector2.Lerp (playerTrans.localScale, maxDownScale, Time.deltaTime * scaleChangeSpeed);
		}
	}

	//------------------- Input method -------------------
	public void moveUp() {
		// Rejected while already moving, while the game is not idle, or when the detector reports
		// something adjacent on that side.
		if (isCanNOTMove (UP)) {
			return;
		}
		movingDirection = UP;
		setMoveState ();
	}

	public void moveDown() {
		if (isCanNOTMove (DOWN)) {
			return;
		}
		movingDirection = DOWN;
		setMoveState ();
	}

	public void moveRight() {
		if (isCanNOTMove (RIGHT)) {
			return;
		}
		movingDirection = RIGHT;
		setMoveState ();
	}

	public void moveLeft() {
		if (isCanNOTMove (LEFT)) {
			return;
		}
		movingDirection = LEFT;
		setMoveState ();
	}

	private void setMoveState() {

		isMoving = true;
		state = State.MOVE;
		// Unparenting frees the player from the block it rode. The scale reset removes any squash
		// left by an arrival animation.
		playerTrans.parent = null;
		playerTrans.localScale = Vector2.one;

		if (previousBlock != null) {
			previousBlock.turnOffBlockSprite ();
		}
	}

	private bool isCanNOTMove(int direction) {

		// Requests made during a move are dropped, not queued.
		if (isMoving || !GameManager.instance.gameState.Equals (GameState.IDLE)) {
			return true;			
		}

		// The detector's rays are refreshed just before the side query so the answer matches the
		// current position.
		nearDetector.castRay ();

		switch (direction) {
		case UP:
			if(nearDetector.isSomethingExistOnTop ()) {
				return true;
			}
			break;
		case DOWN:
			if (nearDetector.isSomethingExistOnBottom ()) {
				return true;
			}
			break;
		case RIGHT:
			if (nearDetector.isSomethingExistOnRight ()) {
				return true;
			}
			break;
		case LEFT:
			if (nearDetector.isSomethingExistOnLeft ()) {
				return true;
			}
			break;
		}
		return false;
	}


	//---------------------------------------------------


	// For scale
	public void scaleDown() {
		isScaleUp = false;
	}

	public void scaleUp() {
		isScaleUp = true;
	}

	private void ignoreCurrentBlockCollider() {
		// Default is outside collisionLayerMask, so rays pass through the block the player stands
		// on. Only one block is taken off the layer at a time.
		collisionTargetTrans.gameObject.layer = LayerMask.NameToLayer ("Default");
		if (previousCollisionTargetTrans != null) {
			previousCollisionTargetTrans.gameObject.layer = LayerMask.NameToLayer ("Collision");
		}
		previousCollisionTargetTrans = collisionTargetTrans;
	}

	public void stopPlayer() {
		isMoving = false;
	}

	public void hittedByBoss() {
		// FixedUpdate has no transition out of HITTED_BOSS. A later move request can still set
		// MOVE, because isCanNOTMove checks only isMoving and the game state.
		playerTrans.parent = null;
		stopPlayer ();
		state = State.HITTED_BOSS;
	}

    //----------------Character Manage-----------------------

    private Block previousBlock;

    private void attachToBlock() {
		// The player is parented to the collider's transform, so it rides along if the block
		// moves.
		playerTrans.parent = collisionTargetTrans;

		// Kept so setMoveState can turn this block's sprite off when the player leaves it.
		previousBlock = collisionTargetTrans.GetComponentInParent<Block> ();
		previousBlock.turnOnBlockSprite ();
	}

}
