/*
 * Moves its object each physics step along direction, scaled by speed, but only while there is no
 * GameManager or the game state is idle. move() takes the same step on demand, and flipMoveSpeed
 * switches between speed and flipSpeed.
 */
using UnityEngine;

public class Move : MonoBehaviour {

    public float speed;
    public Vector3 direction;

    public float flipSpeed;
    private float originSpeed;

    private Transform thisTrans;
    
    private bool isFlipToFlipSpeed = true;

    void Awake() {
        thisTrans = transform;
    }

    void Start() {
        originSpeed = speed;
    }
        
	void FixedUpdate() {
        if (GameManager.instance == null) {
            // Time.deltaTime read inside FixedUpdate gives the fixed timestep, so each physics
            // tick moves speed times that step.
            thisTrans.Translate(direction * Time.deltaTime * speed );
            
        } else if(GameManager.instance.isGameStateIdle()) {
            thisTrans.Translate(direction * Time.deltaTime * speed);
        }
    }
    
    public void move() {
        if(GameManager.instance == null) {
            thisTrans.Translate(direction * Time.deltaTime * speed);
        
        } else if(GameManager.instance.isGameStateIdle()) {
            thisTrans.Translate(direction * Time.deltaTime * speed);
        }
    }

    /// <summary>
    /// Toggles between flipSpeed and the speed in force when it last switched to flipSpeed.
    /// </summary>
    public void flipMoveSpeed() {

        if (isFlipToFlipSpeed) {
            isFlipToFlipSpeed = false;
            originSpeed = speed;
            speed = flipSpeed;

        } else {
            isFlipToFlipSpeed = true;
            speed = originSpeed;
        }
    }
}
