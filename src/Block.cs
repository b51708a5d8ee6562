/*
 * Moves a pooled block toward a target point while the game is idle, hides it once it comes within
 * 2 units of that target, and switches its sprite between two states. init supplies the speed and
 * target. Until init runs, the speed is zero, so the block stays still.
 */
using UnityEngine;

public class Block : MonoBehaviour {

    public TypeOfBlock type;

    public Sprite normal;
    public Sprite playerAttached;
    private const float DESTROY_DISTANCE = 2f;
    float moveSpeed;
    Vector2 moveTarget;
    Vector2 movingDirection = Vector2.zero;

    SpriteRenderer characterSprite;
    Rigidbody2D blockRigidbody;
    Transform blockTrans;

    void Start ()
    {
        characterSprite = GetComponent<SpriteRenderer>();
        blockRigidbody = GetComponent<Rigidbody2D>();
        blockTrans = transform;
	}

    public void init(float moveSpeed , Vector2 moveTarget , Vector2 movingDirection)
    {
        this.moveSpeed = moveSpeed;
        this.moveTarget = moveTarget;
        this.movingDirection = movingDirection;
    }

    void FixedUpdate()
    {
        if (GameManager.instance.gameState.Equals(GameState.IDLE))
        {
            move();
        }

        // This distance check runs even when the game is not idle, so a paused block that is
        // already in range is still hidden.
        if (Vector2.Distance(blockTrans.position, moveTarget) <= DESTROY_DISTANCE)
        {
            gameObject.SetActive(false);
        }
    }

    private void move()
    {
        // MoveTowards never moves past moveTarget. The step is moveSpeed times the frame delta;
        // for example, a speed of 5 with a 0.02 fixed step moves the block 0.1 units per physics
        // step.
        blockTrans.position = Vector2.MoveTowards(
            blockTrans.position,
            moveTarget,
            moveSpeed * Time.deltaTime);
    }

    public void turnOnBlockSprite()
    {
        characterSprite.sprite = playerAttached;
    }

    public void turnOffBlockSprite()
    {
        characterSprite.sprite = normal;
    }

}
