/*
 * Turns each new touch, or a mouse click when no touch is present, into a four-way block match
 * while the game is idle and the stage has started. findBlockFourWay fills the shared blockHits
 * array with rays cast up, down, right and left, and groups the distinct blocks hit by tag. For
 * each tag with two or more blocks, requestEraseBlock launches those hits away with physics
 * impulses, then lines are drawn, a heart flashes and the rest-score label drops. When nothing
 * matches, short rays on the second layer decide whether to flash an X and raise the sea.
 * removeAll launches every tagged block at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * Input 으로 터치(또는 마우스)를 받고, 터치된 곳을 중점으로
 * 4방향으로 Raycast 를 쏴서, 맞은 블럭 중 같은 tag 의 블럭이 2개 이상이면
 * 파괴하여 점수를 얻는 class
 */
public class PoPongBreaker : MonoBehaviour {
	public AllCleanTracker allCleanTracker;

	public DottedLineRenderer lineDrawer;

	public Transform heartIcon;
	public Transform xIcon;

	public TweenScale heartScaleAnim;
	public TweenScale xScaleAnim;

	public TweenColor heartColorAnim;
	public TweenColor xColorAnim;

	public SeaControl seaControl;
	public SeaAnim seaAnim;

	public UILabel restScore;

	public BlockGenerator blockGenerator;

	private const float RAY_DISTANCE = 2000f;
	private const int UP = 0;
	private const int DOWN = 1;
	private const int RIGHT = 2;
	private const int LEFT = 3;

	private const string DISABLE_HEART = "disableHeart";
	private const string DISABLE_X = "disableX";

	private const string ZERO = "0";

	public const int KIND_OF_BLOCK = 5;
	public const string TAG_BLOCK_ONE = "BlockOne";
	public const string TAG_BLOCK_TWO = "BlockTwo";
	public const string TAG_BLOCK_THREE = "BlockThree";
	public const string TAG_BLOCK_FOUR = "BlockFour";
	public const string TAG_BLOCK_FIVE = "BlockFive";
	public const string TAG_BLOCK_EMPTY = "BlockEmpty";
	public const string TAG_NULL = "Null";

	public const int BLOCK_ONE = 0;
	public const int BLOCK_TWO = 1;
	public const int BLOCK_THREE = 2;
	public const int BLOCK_FOUR = 3;
	public const int BLOCK_FIVE = 4;

	public const string UI_EXCEPTION = "UIException";

	public Transform pauseTrans;
	public Transform moveDownTrans;
	public UnityEngine.Camera UICamera;

	public bool isStageStart = true;

	/// <summary>
	/// Filled by findBlockFourWay and read again by requestEraseBlock and doBlockDestroyAnim(int)
	/// in the same call, so UP..LEFT must stay 0..3 and erasing must happen before the next
	/// raycast.
	/// </summary>
	private RaycastHit2D[] blockHits = new RaycastHit2D[4];
	private RaycastHit2D touchBlockHit = default(RaycastHit2D);

	private int collisionLayerMask;
	private int collisionTwoLayerMask;

	private RaycastHit2D[] emptyBlockHits = new RaycastHit2D[4];

	private int nonCollisionLayer;

	private int groupId;

	private Camera mainCamera;
	private List<int> ids;

	/// <summary>
	/// Screen-space bounds near the pause and move-down buttons, computed once in Start; touches
	/// that fall inside them are ignored.
	/// </summary>
	private float pauseButtonBoundX; 
	private float pauseButtonBoundY; 

	private float speedUpButtonBoundX; 
	private float speedUpButtonBoundY; 

	/// <summary>
	/// One position list per block kind, indexed by BLOCK_ONE..BLOCK_FIVE; Start must add
	/// KIND_OF_BLOCK lists before any touch is handled.
	/// </summary>
	List<List<Vector2>> collPos = new List<List<Vector2>>();

	// Use this for initialization
	void Start () {
		collisionLayerMask = LayerMask.GetMask("Collision");
		collisionTwoLayerMask = LayerMask.GetMask("CollisionTwo");

		nonCollisionLayer = LayerMask.NameToLayer("Default");

		mainCamera = Camera.main;
		ids = new List<int>();

		collPos.Add(new List<Vector2>());
		collPos.Add(new List<Vector2>());
		collPos.Add(new List<Vector2>());
		collPos.Add(new List<Vector2>());
		collPos.Add(new List<Vector2>());

		Vector2 pauseButtonPos = UICamera.WorldToScreenPoint(pauseTrans.position);
		Vector2 moveDownPos = UICamera.WorldToScreenPoint(moveDownTrans.position);

		// Screen y grows upward, so the pause region is the whole top-left area reaching 90 px
		// right of and below the button centre, and the move-down region is the bottom-right area
		// from 120 px left of and above it.
		pauseButtonBoundX = pauseButtonPos.x + 90; 
		pauseButtonBoundY = pauseButtonPos.y - 90; 

		speedUpButtonBoundX = moveDownPos.x - 120; 
		speedUpButtonBoundY = moveDownPos.y + 120; 
	}

	// Update is called once per frame
	void Update () {
		if ( GameManager.instance.isGameStateIdle() && isStageStart ) {
		  if ( Input.touchCount > 0) {
				Touch[] myTouches = Input.touches;
				for (int i=0; i < myTouches.Length ; i++) {
					// Only the Began phase counts, so holding or dragging a finger does not repeat
					// the match.
					if ( myTouches[i].phase.Equals ( TouchPhase.Began) ) {
							findBlockFourWay(myTouches[i].position);
					}

				}
			}

			// Mouse input is read only when there are no touches, so a touch that is also reported
			// as a mouse click is not handled twice.
			if ( Input.touchCount.Equals(0) && Input.GetMouseButtonDown(0)) {
				findBlockFourWay(Input.mousePosition);
			}

		}
	}

	public void findBlockFourWay(Vector2 position) {
		// ignore action , if pos is pause button or speed up button
		if ( position.x <= pauseButtonBoundX && position.y >= pauseButtonBoundY ) {
			return;
		}

		if ( position.x >= speedUpButtonBoundX && position.y <= speedUpButtonBoundY ) {
			return;
		}

		// Rays search only the Collision layer, so blocks already moved to Default by
		// doBlockDestroyAnim are not found again.
		Vector2 worldPos = mainCamera.ScreenToWorldPoint(position);
		blockHits[UP] = Physics2D.Raycast(worldPos, Vector2.up, RAY_DISTANCE, collisionLayerMask);
		blockHits[DOWN] = Physics2D.Raycast(worldPos, Vector2.down, RAY_DISTANCE, collisionLayerMask);
		blockHits[RIGHT] = Physics2D.Raycast(worldPos, Vector2.right, RAY_DISTANCE, collisionLayerMask);
		blockHits[LEFT] = Physics2D.Raycast(worldPos, Vector2.left, RAY_DISTANCE, collisionLayerMask);

		// counting holds distinct blocks per kind; rayHitCount counts every ray that hit a block
		// tag, including repeat hits on the same block.
		int[] counting = new int[KIND_OF_BLOCK];
		int rayHitCount = 0;

		ids.Clear();

		collPos[BLOCK_ONE].Clear();
		collPos[BLOCK_TWO].Clear();
		collPos[BLOCK_THREE].Clear();
		collPos[BLOCK_FOUR].Clear();
		collPos[BLOCK_FIVE].Clear();

		// Example: up hits BlockTwo A, down hits BlockTwo B, right hits BlockOne C, left hits
		// nothing; ids removes duplicates by instance ID, giving counting[1]=2, counting[0]=1 and
		// rayHitCount=3, so only the BlockTwo group is erased. Hits with any other tag are
		// ignored.
		for ( int i= 0; i < blockHits.Length ; i++ ) {
			if ( blockHits[i].collider != null ) {
				string targetTag = blockHits[i].collider.tag;

				switch ( targetTag ) {
					case TAG_BLOCK_ONE : {
					if ( !ids.Contains( blockHits[i].collider.GetInstanceID() ) ) {
						counting[BLOCK_ONE] ++; 
						ids.Add(blockHits[i].collider.GetInstanceID());
						collPos[BLOCK_ONE].Add(blockHits[i].collider.gameObject.transform.position);
					}
					rayHitCount++;
					break;
				}
					case TAG_BLOCK_TWO : {
					if ( !ids.Contains( blockHits[i].collider.GetInstanceID() ) ) {
						counting[BLOCK_TWO] ++; 
						ids.Add(blockHits[i].collider.GetInstanceID());
						collPos[BLOCK_TWO].Add(blockHits[i].collider.gameObject.transform.position);
					}
					rayHitCount++;
					break;
				}
					case TAG_BLOCK_THREE : {
					if ( !ids.Contains( blockHits[i].collider.GetInstanceID() ) ) {
						counting[BLOCK_THREE] ++; 
						ids.Add(blockHits[i].collider.GetInstanceID());
						collPos[BLOCK_THREE].Add(blockHits[i].collider.gameObject.transform.position);
					}
					rayHitCount++;
					break;
				}
					case TAG_BLOCK_FOUR : {
					if ( !ids.Contains( blockHits[i].collider.GetInstanceID() ) ) {
						counting[BLOCK_FOUR] ++; 
						ids.Add(blockHits[i].collider.GetInstanceID()); 
						collPos[BLOCK_FOUR].Add(blockHits[i].collider.gameObject.transform.position);
					}
						rayHitCount++;
					break;
				}
					case TAG_BLOCK_FIVE : {
					if ( !ids.Contains( blockHits[i].collider.GetInstanceID() ) ) {
						counting[BLOCK_FIVE] ++; 
						ids.Add(blockHits[i].collider.GetInstanceID()); 
						collPos[BLOCK_FIVE].Add(blockHits[i].collider.gameObject.transform.position);
					}
						rayHitCount++;
					break;
				}
				}
			}
		}

		int totalDeleted = 0;
		// The X check uses the raw touch point; only after it is worldPos snapped to a block
		// centre for the lines and icons.
		bool isNeedShowXIcon = checkNeedShowXIcon(worldPos);
		worldPos = findNearBlockCenter(worldPos);
		for ( int i= 0; i < counting.Length ; i++ ) {
			// A kind needs two distinct blocks; several kinds can match on one touch, each adding
			// its count and replaying the heart at the same spot.
			if ( counting[i] >= 2 ) {		
				requestEraseBlock(tagOf(i));
				totalDeleted += counting[i];

				for ( int j = 0; j < counting[i]; j ++ ) {
					lineDrawer.drawLine(worldPos, collPos[i] [j], 0.2f, true);
				}

				heartIcon.position = worldPos;
				heartIcon.gameObject.SetActive(true);
				heartScaleAnim.ResetToBeginning();
				heartColorAnim.ResetToBeginning();
				heartScaleAnim.PlayForward();
				heartColorAnim.PlayForward();
				// Invoke calls by method name, so DISABLE_HEART must stay equal to the
				// disableHeart method name.
				Invoke(DISABLE_HEART, 0.2f);
			}
		}

		if ( totalDeleted > 0 ) {
			ScoreManager.instance.increaseScore(totalDeleted);
			SoundManager.instance.playEffect("matchPopong");
			// restScore must hold an integer or int.Parse throws. The label never shows a negative
			// number: 3 left minus 4 deleted gives -1, which shows 0 and calls goNextStage.
			int score = int.Parse(restScore.text) - totalDeleted;
			restScore.text = score <= 0 ? ZERO : score.ToString();
			if (score <= 0) {
				blockGenerator.goNextStage();
			}
		} else if ( isNeedShowXIcon ) {
			// The X is skipped only when exactly one distinct block took all four ray hits; it
			// still shows when several blocks were hit or fewer rays connected.
			if ( !ids.Count.Equals(1) || !rayHitCount.Equals(4)) {
				showXIcon(worldPos);	
				SoundManager.instance.playEffect("noMatch");
				seaControl.moveUp();
				seaAnim.play();
			}
		}
	}

	/// <summary>
	/// Returns true only when three or four of the 1-unit rays on the CollisionTwo layer hit
	/// something; zero to two hits return false.
	/// </summary>
	private bool checkNeedShowXIcon(Vector2 worldPos) {
		int emptyBlockCount = 0;
		emptyBlockHits[UP] = Physics2D.Raycast(worldPos, Vector2.up, 1, collisionTwoLayerMask);
		emptyBlockHits[DOWN] = Physics2D.Raycast(worldPos, Vector2.down, 1, collisionTwoLayerMask);
		emptyBlockHits[RIGHT] = Physics2D.Raycast(worldPos, Vector2.right, 1, collisionTwoLayerMask);
		emptyBlockHits[LEFT] = Physics2D.Raycast(worldPos, Vector2.left, 1, collisionTwoLayerMask);

		for ( int i = 0; i < emptyBlockHits.Length ; i ++) {
			if ( emptyBlockHits[i].collider != null ) {
				emptyBlockCount++;
			}
		}

		if ( emptyBlockCount > 2 ) {
			return true;
		}

		return false;
	}

	private void showXIcon(Vector2 worldPos) {
		xIcon.position = worldPos;
		xIcon.gameObject.SetActive(true);
		xScaleAnim.ResetToBeginning();
		xColorAnim.ResetToBeginning();
		xScaleAnim.PlayForward();
		xColorAnim.PlayForward();
		// disableX runs by name after 0.2 s; a second X within that time moves the same icon and
		// schedules another hide.
		Invoke(DISABLE_X, 0.2f);
	}

	private void disableHeart() {
		heartIcon.gameObject.SetActive(false);
	}

	private void disableX() {
		xIcon.gameObject.SetActive(false);
	}

	/// <summary>
	/// Casts one 1-unit ray upward on CollisionTwo and returns the hit collider's position, or the
	/// point unchanged when nothing is hit.
	/// </summary>
	private Vector2 findNearBlockCenter(Vector2 worldPos) {
		touchBlockHit = Physics2D.Raycast(worldPos, Vector2.up, 1, collisionTwoLayerMask);
		if (touchBlockHit.collider != null) {
			return touchBlockHit.collider.transform.position;
		}

		return worldPos;
	}

	/// <summary>
	/// Launches every stored hit whose tag matches, so it relies on blockHits from the current
	/// findBlockFourWay call.
	/// </summary>
	private void requestEraseBlock(string tag) {
		for ( int i= 0; i < blockHits.Length ; i++ ) {
			if ( blockHits[i].collider != null ) {
				if ( blockHits[i].collider.tag.Equals(tag) ) {
					doBlockDestroyAnim(i);
				}
			}
		}
	}

	/// <summary>
	/// Integer Random.Range excludes its maximum, so the block gets a sideways push of 20 to 24
	/// toward a random side, an upward push of 40 to 49 and a torque of 30 to 39, then strong
	/// gravity.
	/// </summary>
	private void doBlockDestroyAnim( int index ) {
		Rigidbody2D rigidbody = blockHits[index].collider.GetComponent<Rigidbody2D>();
		float dir = UnityEngine.Random.Range(0f, 2f);

		Vector2 inclineForce;
		if ( dir > 1) {
			inclineForce = Vector2.right * UnityEngine.Random.Range(20, 25);
		} else {
			inclineForce = Vector2.left * UnityEngine.Random.Range(20, 25);
		}
		
		rigidbody.AddForce(inclineForce, ForceMode2D.Impulse);
		rigidbody.AddForce(Vector2.up * UnityEngine.Random.Range(40, 50), ForceMode2D.Impulse);
		rigidbody.AddTorque(1 *  UnityEngine.Random.Range(30, 40), ForceMode2D.Impulse);
		rigidbody.gravityScale = 24;

		// On the Default layer the block is outside the Collision mask, so raycasts pass through
		// it while it falls; RecycleObject later restores its layer.
		rigidbody.gameObject.layer = nonCollisionLayer;
	}

	/// <summary>
	/// Variant used by removeAll on any GameObject, with smaller sideways and upward pushes.
	/// </summary>
	private void doBlockDestroyAnim( GameObject obj ) {
		Rigidbody2D rigidbody = obj.GetComponent<Rigidbody2D>();
		float dir = UnityEngine.Random.Range(0f, 2f);

		Vector2 inclineForce;
		if ( dir > 1) {
			inclineForce = Vector2.right * UnityEngine.Random.Range(1, 5);
		} else {
			inclineForce = Vector2.left * UnityEngine.Random.Range(1, 5);
		}
		
		rigidbody.AddForce(inclineForce, ForceMode2D.Impulse);
		rigidbody.AddForce(Vector2.up * UnityEngine.Random.Range(20, 30), ForceMode2D.Impulse);
		rigidbody.AddTorque(1 *  UnityEngine.Random.Range(30, 10), ForceMode2D.Impulse);
		rigidbody.gravityScale = 24;

		rigidbody.gameObject.layer = nonCollisionLayer;
	}

	/// <summary>
	/// Finds every active object with one of the five block tags or BlockEmpty, launches each one,
	/// and plays the match sound once at the end.
	/// </summary>
	public void removeAll() {
		GameObject [] one = GameObject.FindGameObjectsWithTag(TAG_BLOCK_ONE);
		GameObject [] two = GameObject.FindGameObjectsWithTag(TAG_BLOCK_TWO);
		GameObject [] three = GameObject.FindGameObjectsWithTag(TAG_BLOCK_THREE);
		GameObject [] four = GameObject.FindGameObjectsWithTag(TAG_BLOCK_FOUR);
		GameObject [] five = GameObject.FindGameObjectsWithTag(TAG_BLOCK_FIVE);
		GameObject [] six = GameObject.FindGameObjectsWithTag(TAG_BLOCK_EMPTY);

		for(int i = 0; i < one.Length; ++i) {
			doBlockDestroyAnim(one[i]);
		}

		for(int i = 0; i < two.Length; ++i) {
			doBlockDestroyAnim(two[i]);
		}

		for(int i = 0; i < three.Length; ++i) {
			doBlockDestroyAnim(three[i]);
		}

		for(int i = 0; i < four.Length; ++i) {
			doBlockDestroyAnim(four[i]);
		}

		for(int i = 0; i < five.Length; ++i) {
			doBlockDestroyAnim(five[i]);
		}

		for(int i = 0; i < six.Length; ++i) {
			doBlockDestroyAnim(six[i]);
		}

		SoundManager.instance.playEffect("matchPopong");
	}

	/// <summary>
	/// Maps a BLOCK_* index to its tag; any other index yields TAG_NULL.
	/// </summary>
	private string tagOf( int index ) {
		switch( index ) {
			case BLOCK_ONE : {
				return TAG_BLOCK_ONE;
			}
			case BLOCK_TWO : {
				return TAG_BLOCK_TWO;
			}
			case BLOCK_THREE : {
				return TAG_BLOCK_THREE;
			}
			case BLOCK_FOUR : {
				return TAG_BLOCK_FOUR;
			}
			case BLOCK_FIVE : {
				return TAG_BLOCK_FIVE;
			}
			default : {
				return TAG_NULL;
			}
		}
	}
}
